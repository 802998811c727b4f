/*
 * Carries the installer's non-zero exit code so UpdateFlow can decide whether to report the
 * failure; the message embeds the code, and the parameterless constructor leaves ExitCode at 0.
 */
using System;

namespace Dravolia.Client.Updater.Exceptions
{
    [Serializable]
    class MsiExitCodeException : Exception
    {
        public int ExitCode { get; }

        public MsiExitCodeException() : base()
        {
        }

        public MsiExitCodeException(int exitCode) : base($"Installer return value {exitCode}")
        {
            ExitCode = exitCode;
        }

        public MsiExitCodeException(int exitCode, Exception innerException) : base($"Installer return value {exitCode}", innerException)
        {
            ExitCode = exitCode;
        }
    }
}
