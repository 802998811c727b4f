using System;
using System.IO;
using FileTarget = global::NLog.Targets.FileTarget;
using LoggingConfiguration = global::NLog.Config.LoggingConfiguration;
using LogLevel = global::NLog.LogLevel;
using LogManager = global::NLog.LogManager;

namespace Dravolia.Client.Common.Infrastructure.Logs.NLog
{
    /// <summary>
    /// Writes one log file per app under the user's local application data folder. Init can be
    /// called again to move logging to another folder or file.
    /// </summary>
    public class NLogManager : ILogManager
    {
        /// <summary>
        /// Callsite without namespace, with async state machine names cleaned to the method name.
        /// </summary>
        private const string DefaultLayout = "${longdate} ${level:uppercase=true} ${threadid} ${callsite:includeNamespace=false:cleanNamesOfAsyncContinuations=true} ${message} ${exception:format=tostring}";
        private const string TargetName = "file";

        /// <summary>
        /// A single instance for the process; Log reads its logger.
        /// </summary>
        public static ILogManager Current { get; } = new NLogManager();

        private readonly object sync = new object();
        private string logsFolder;
        private string logsFileName;
        /// <summary>
        /// Debug level until SetDebugMode(false), and Init applies whichever level is current.
        /// </summary>
        private bool debugMode = true;

        /// <summary>
        /// One logger named "Dravolia" for the whole process.
        /// </summary>
        public ILog CurrentLogger { get; } = new NLogLogger(LogManager.GetLogger("Dravolia"));

        /// <summary>
        /// Names the folder and file after the running executable, so it works before AppPaths is
        /// initialized.
        /// </summary>
        public void Init()
        {
            var processName = Path.GetFileNameWithoutExtension(AppDomain.CurrentDomain.FriendlyName);
            Init(processName, processName);
        }

        public void Init(string appName, string logFileName)
        {
            Init(appName, logFileName, DefaultLayout);
        }

        public void Init(string appName, string logFileName, string layout)
        {
            lock (sync)
            {
                // For example, appName "Foo" and logFileName "bar" give
                // %LOCALAPPDATA%\Foo\logs\bar.log.
                logsFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), appName, "logs");
                logsFileName = Path.Combine(logsFolder, logFileName + ".log");

                var config = new LoggingConfiguration();
                // Rolls over at 10 * 1024 * 1024 = 10,485,760 bytes and keeps at most 3 archived
                // files besides the current one.
                var fileTarget = new FileTarget(TargetName)
                {
                    FileName = logsFileName,
                    Layout = layout,
                    ArchiveAboveSize = 10 * 1024 * 1024,
                    MaxArchiveFiles = 3
                };
                // MinLevel follows the last SetDebugMode, so a repeated Init keeps the chosen
                // level.
                config.AddRule(MinLevel, LogLevel.Fatal, fileTarget);
                // Assigning replaces any earlier configuration, including its targets.
                LogManager.Configuration = config;
            }
        }

        public void SetDebugMode(bool isEnabled)
        {
            lock (sync)
            {
                debugMode = isEnabled;
                var config = LogManager.Configuration;
                // Before Init there is no configuration; the stored mode is applied by the next
                // Init.
                if (config == null)
                {
                    return;
                }

                // Every rule is changed, including ones not added by Init.
                foreach (var rule in config.LoggingRules)
                {
                    rule.SetLoggingLevels(MinLevel, LogLevel.Fatal);
                }

                LogManager.ReconfigExistingLoggers();
            }
        }

        /// <summary>
        /// Null until Init runs.
        /// </summary>
        public string GetLogsFolder() => logsFolder;

        public string GetLogsFileName() => logsFileName;

        public void Shutdown()
        {
            LogManager.Shutdown();
        }

        private LogLevel MinLevel => debugMode ? LogLevel.Debug : LogLevel.Info;
    }
}
