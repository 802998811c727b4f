using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Dravolia.Client.Common.FileVerification;

namespace Dravolia.Client.Common.Extensions
{
    public static class ProcessExtensions
    {
        /// <summary>
        /// True when another process runs the same executable file as this one.
        /// </summary>
        public static bool AnotherInstanceOfCurrentAppIsRunning()
        {
            using (var current = Process.GetCurrentProcess())
            {
                return FindProcesses(current.ProcessName, current.MainModule.FileName).Any(p => p.Id != current.Id);
            }
        }

        public static bool IsProcessRunning(this string processName, string processPath)
        {
            return processName.FindProcesses(processPath).Any();
        }

        /// <summary>
        /// Processes with this name whose executable is processPath; processes whose module cannot
        /// be read are skipped.
        /// </summary>
        public static IEnumerable<Process> FindProcesses(this string processName, string processPath)
        {
            return Process.GetProcessesByName(processName).Where(process => IsStartedFrom(process, processPath)).ToList();
        }

        /// <summary>
        /// Starts the process only after its file passes the verifier, which throws otherwise.
        /// </summary>
        public static void VerifyAndStart(this Process process, ICertificateVerifier verifier)
        {
            verifier.VerifyFile(process.StartInfo.FileName);
            process.Start();
        }

        /// <summary>
        /// Completes when the process exits or the time runs out; the result tells which.
        /// </summary>
        public static Task<bool> WaitForExitAsync(this Process process, int milliseconds)
        {
            return Task.Run(() => process.WaitForExit(milliseconds));
        }

        private static bool IsStartedFrom(Process process, string processPath)
        {
            try
            {
                return string.Equals(process.MainModule.FileName, processPath, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
