/*
 * Runs a command line through cmd.exe with no window, waiting up to five seconds. A command still
 * running after that is left running, and the method returns.
 */
using System.Diagnostics;

namespace Dravolia.Client.Common.Windows.SystemInfo
{
    public static class Shell
    {
        private const int MaxTimeout = 5000;

        public static void Run(string command)
        {
            var startInfo = new ProcessStartInfo("CMD.exe", "/c " + command)
            {
                UseShellExecute = false,
                CreateNoWindow = true,
            };
            using var process = Process.Start(startInfo);
            // The result of WaitForExit is ignored, so callers cannot tell a finished command from
            // one that timed out.
            process.WaitForExit(MaxTimeout);
        }
    }
}
