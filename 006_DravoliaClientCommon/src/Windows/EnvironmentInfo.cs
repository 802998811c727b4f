/*
 * Builds a short text report of the user, machine name, OS version and OS bitness, and can write
 * it to the log at Info level.
 */
using System;
using Dravolia.Client.Common.Infrastructure.Logs;

namespace Dravolia.Client.Common.Windows
{
    public static class EnvironmentInfo
    {
        public static void LogEnvironmentReport()
        {
            Log.Info($"Environment Information:\n{GetEnvironmentReport()}");
        }

        /// <summary>
        /// Lines are joined with CRLF; the log call puts a header and a newline in front of the
        /// report.
        /// </summary>
        public static string GetEnvironmentReport()
        {
            return $"Current User: {Environment.UserName}\r\n" +
                    $"Machine name: {Environment.MachineName}\r\n" +
                    $"OS version: {Environment.OSVersion}\r\n" +
                    $"OS Is64Bit: {Environment.Is64BitOperatingSystem}";
        }
    }
}
