/*
 * Plain SD-WAN settings: file and console log levels, log file path and storage folder.
 */
namespace Dravolia.Client.Common.Data.Config
{
    public class SdwanConfigData
    {
        public int LogLevel { get; set; }

        public int LogLevelConsole { get; set; }

        public string LogFile { get; set; }

        public string Storage { get; set; }
    }
}
