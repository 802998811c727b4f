/*
 * Works out local paths and log settings for the SD-WAN configuration: the storage folder under
 * the user's local application data, a log level number picked from a debug flag, and the log file
 * name taken from the NLog manager.
 */
using System;
using System.IO;
using Dravolia.Client.Common.Infrastructure.Logs.NLog;

namespace Dravolia.Client.Common.Data.Config
{
    public class ConfigHelper
    {
        /// <summary>
        /// The host process's friendly name without its extension; it names the per-application
        /// folder.
        /// </summary>
        private static readonly string AppName = Path.GetFileNameWithoutExtension(AppDomain.CurrentDomain.FriendlyName);

        public static string GetSdwanStorageFolder() => GetAppSpecialFolder(Path.Combine(AppName, "sdwan"));

        /// <summary>
        /// Directory.CreateDirectory creates any missing folders and does nothing to existing ones,
        /// so the returned path always exists: LocalApplicationData\&lt;app name&gt;\sdwan.
        /// </summary>
        private static string GetAppSpecialFolder(string subFolder) => Directory.CreateDirectory(
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), subFolder)).FullName;

        public static int GetSdwanLogLevelNumber(bool isDebugEnabled)
        {
            if (isDebugEnabled) {
                return (int)SdwanLogLevel.Debug;
            } else {
                return (int)SdwanLogLevel.Err;
            }
        }

        public static string GetSdwanLogFile() => NLogManager.Current.GetLogsFileName();
    }
}
