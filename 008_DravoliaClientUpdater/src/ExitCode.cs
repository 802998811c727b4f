/*
 * Process exit codes returned by the updater and passed to the relaunched app.
 */
namespace Dravolia.Client.Updater
{
    internal class ExitCode
    {
        public const int Success = 0;
        public const int UpdaterIsRunning = 1;
        public const int Failure = 2;
    }
}
