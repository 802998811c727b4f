/*
 * Writes a system diagnostics report into system-info.log in the logs folder. Each run deletes the
 * old file, then appends a timestamped header and each command's output between START and END
 * marker lines using cmd redirection. At most one run happens at a time, and callers that arrive
 * during a run share its task.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Common.Infrastructure.Logs.NLog;
using Dravolia.Client.Common.Windows.SystemInfo.Commands;

namespace Dravolia.Client.Common.Windows.SystemInfo
{
    public class SystemInfoController : ISystemInfoController
    {
        private readonly string logFilePath;

        private readonly ISystemInfoCommandsFactory commandsFactory;

        private const string LogFileName = "system-info.log";

        private Task runningTask;

        public SystemInfoController(ISystemInfoCommandsFactory commandsFactory)
        {
            logFilePath = Path.Combine(NLogManager.Current.GetLogsFolder(), LogFileName);
            this.commandsFactory = commandsFactory;
        }

        private readonly object sync = new object();

        public Task LogInfoAsync()
        {
            // The lock makes the check and the start one step, so two callers cannot each start a
            // run; after completion, the next call starts a new one.
            lock (sync) {
                if (runningTask?.IsCompleted == false) {
                    return runningTask;
                }

                // Deleting first makes each report start fresh, because every later write appends.
                runningTask = Task.Run(() => {
                    DeleteSystemInfoFile();
                    WriteSystemInfo();
                });

                return runningTask;
            }
        }

        private void WriteSystemInfo()
        {
            // %date% and %time% are expanded by cmd when the line runs, not by C#.
            Execute($"echo System information report %date%-%time%");
            foreach (var command in commandsFactory.GetCommands()) {
                try {
                    Execute("echo ### \"" + command.Title + "\" ### START ###");
                    Execute(command.Command);
                    Execute("echo ### \"" + command.Title + "\" ### END ###");
                } catch (Exception e) {
                    Log.Warning(e, command.Title + " command failed");
                }
            }
        }

        /// <summary>
        /// Only standard output is redirected; the quoted path allows spaces in the logs folder.
        /// </summary>
        private void Execute(string command) => Shell.Run(command + " >> \"" + logFilePath + "\"");

        /// <summary>
        /// A file that cannot be deleted is logged, and the new report is then appended to the old
        /// content.
        /// </summary>
        private void DeleteSystemInfoFile()
        {
            if (File.Exists(logFilePath)) {
                try {
                    File.Delete(logFilePath);
                } catch (Exception e) {
                    Log.Error(e, $"Unable to remove {logFilePath} file");
                }
            }
        }
    }
}
