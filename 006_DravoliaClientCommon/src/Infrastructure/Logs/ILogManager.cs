/*
 * Sets up and exposes the current logger, with three Init overloads, a debug switch, log location
 * queries and Shutdown.
 */
namespace Dravolia.Client.Common.Infrastructure.Logs
{
    public interface ILogManager
    {
        void Init();
        void Init(string appName, string logFileName);
        void Init(string appName, string logFileName, string layout);
        ILog CurrentLogger { get; }
        void SetDebugMode(bool isEnabled);
        string GetLogsFolder();
        string GetLogsFileName();
        void Shutdown();
    }
}
