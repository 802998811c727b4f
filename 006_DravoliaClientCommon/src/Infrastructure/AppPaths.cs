/*
 * Builds environment-dependent names, paths and a URI scheme from one process-wide environment
 * string. Init creates the single instance, and every value derives from Env and the suffix set in
 * the constructor. Instance is null until Init runs, so Init must come first.
 */
using System;
using System.IO;

namespace Dravolia.Client.Common.Infrastructure
{
    public class AppPaths
    {
        public static AppPaths Instance { get; private set; } = null!;

        private AppPaths(string env)
        {
            Env = env;
            // Production ("rc", case-insensitive) gets no suffix. Any other env, e.g. "dev", gives
            // ".dev", so names become "Dravolia.dev.exe".
            AppSuffix = IsProduction(env) ? string.Empty : "." + env;
        }

        public static void Init(string env)
        {
            // Later Init calls are ignored, even with a different env, so the first env stays in
            // effect.
            if (Instance == null)
            {
                Instance = new AppPaths(env);
            }
        }

        public string Env { get; }

        public string AppSuffix { get; private set; }

        public string DravoliaName => "Dravolia" + AppSuffix;

        public string DravoliaServiceName => "Dravolia.Service" + AppSuffix;

        public string DravoliaExeName => DravoliaName + ".exe";

        public string DravoliaServiceExeName => DravoliaServiceName + ".exe";

        public string DravoliaInstallDir =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), DravoliaName);

        public string DravoliaInstallPath => Path.Combine(DravoliaInstallDir, DravoliaExeName);

        /// <summary>
        /// For "rc" the scheme is "dravolia"; for "dev" it is "dravolia-dev", joined with a hyphen
        /// rather than the dot AppSuffix uses.
        /// </summary>
        public string DravoliaAppScheme => IsProduction(Env) ? "dravolia" : $"dravolia-{Env}";

        private bool IsProduction(string env) => env.Equals("rc", StringComparison.CurrentCultureIgnoreCase);
    }
}
