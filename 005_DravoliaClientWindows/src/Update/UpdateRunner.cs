/*
 * Starts an update by launching a separate updater executable and then closing the application.
 * Only an administrator can proceed; anyone else gets a tray notification. The internal path moves
 * to the thread pool and asks the controller which version applies. It then builds the updater's
 * command line, copies the updater out of the install folder, launches it elevated and shuts the
 * app down on the UI thread. Failures are logged and saved as LastUpdateFailed.
 */
using GalaSoft.MvvmLight.Ioc;
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Dravolia.Client.Common.Extensions;
using Dravolia.Client.Common.FileVerification;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Common.Threading;
using Dravolia.Client.Common.Windows;
using Dravolia.Client.Windows.Infrastructure;
using Dravolia.Client.Windows.Notifications.TrayBalloons;
using Dravolia.Client.Windows.Notifications.TrayBalloons.Update;

namespace Dravolia.Client.Windows.Update
{
    public class UpdateRunner : IUpdateRunner
    {
        private readonly ICertificateVerifier fileVerifier;
        private readonly IVersionChecker versionChecker;
        private readonly IWindowsRole windowsRole;

        public UpdateRunner(ICertificateVerifier fileVerifier, IVersionChecker versionChecker, IWindowsRole windowsRole)
        {
            this.fileVerifier = fileVerifier;
            this.versionChecker = versionChecker;
            this.windowsRole = windowsRole;
        }

        public async Task StartUpdate()
        {
            try
            {
                bool isAdmin = await windowsRole.IsCurrentUserAdmin();
                // The non-admin return leaves LastUpdateFailed as it was; only an exception sets
                // it.
                if (!isAdmin)
                {
                    SimpleIoc.Default
                        .GetInstance<ITrayNotificationController>()
                        .ShowNotification<UpdateAdminPrivilegesNotification>();
                    return;
                }

                await StartUpdateInternal();
            }
            catch (Exception ex)
            {
                Log.Error(ex, $"{nameof(UpdateRunner)} {nameof(StartUpdate)} failed");
                // Persisted because UpdateRunnerViewModel reads this setting after StartUpdate
                // returns to decide whether to offer a retry.
                UserSettings.Default.UpdateSettings.LastUpdateFailed = true;
                UserSettings.Default.Save();
            }
        }

        private async Task StartUpdateInternal()
        {
            // Everything after this runs off the UI thread, which is why the shutdown below goes
            // through the dispatcher.
            await ContextEx.SwitchToThreadPool(false);

            if (!Directory.Exists(UpdaterPathHelper.UpdaterSourceFolder))
            {
                Log.Error($"Updater files not found at {UpdaterPathHelper.UpdaterSourceFolder}");
                throw new FileNotFoundException("Files for update is not found");
            }

            // The version sent to the controller comes from a downloaded installer that passes
            // verification, if one exists; otherwise it is the running app's version.
            var version = GetVersionToCheck();
            var versionInfo = await versionChecker.CheckForUpdates(version);
            var argumentsString = GetUpdaterCommadLineArgs(versionInfo);

            MoveUpdaterToAppDataFolder();
            // The runas verb asks Windows to start the updater elevated, using the copied file
            // rather than the one in the install folder.
            var process = new System.Diagnostics.Process
            {
                StartInfo =
                {
                    FileName = UpdaterPathHelper.UpdaterTargetFile,
                    Arguments = argumentsString,
                    Verb = "runas"
                }
            };

            Log.Info("Start updater process. FileName = " + process.StartInfo.FileName + ", args = " + process.StartInfo.Arguments);
            process.VerifyAndStart(fileVerifier);
            Log.Info("Updater started. Exit Dravolia.");

            // Application.Shutdown must run on the dispatcher's thread; Invoke runs it there and
            // waits for it.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                System.Windows.Application.Current.Shutdown();
            });
        }

        private string GetUpdaterCommadLineArgs(Models.VersionInfoModel versionInfo)
        {
            // The command line always starts with the running executable's path, and the other
            // switches appear only when their value is present, e.g. --app-path "<exe>"
            // --tenant-slug "t1" --verbose.
            string parameters = $"--app-path \"{System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName}\"";
            if (versionInfo.UpdatesAvailable)
            {
                // Added whenever the action is not None, even if automatic updates are not
                // allowed; a null URL becomes an empty quoted argument.
                parameters += $" --download-uri {QuoteArgument(versionInfo.DownloadableInstallerUrl?.ToString())}";
            }
            if (!string.IsNullOrEmpty(UserSettings.Default.Tenant))
            {
                parameters += " --tenant-slug " + QuoteArgument(UserSettings.Default.Tenant);
            }
            if (!string.IsNullOrEmpty(UserSettings.Default.UserInfo?.Id))
            {
                parameters += " --user-id " + QuoteArgument(UserSettings.Default.UserInfo.Id);
            }
            if (UserSettings.Default.DebugLogsEnabled) //pass verbose flag to updater if verbose flag enabled for application
            {
                parameters += " --verbose";
            }

            return parameters;
        }

        private static string QuoteArgument(string value)
        {
            // Backslashes before a quote are doubled and the quote is escaped, so: say "hi"
            // becomes "say \"hi\"" after wrapping; null becomes "".
            var escaped = Regex.Replace(value ?? string.Empty, @"(\\*)""", "$1$1\\\"");
            // Trailing backslashes are doubled so they do not escape the closing quote: C:\dir\
            // becomes "C:\dir\\".
            escaped = Regex.Replace(escaped, @"(\\+)$", "$1$1");
            return "\"" + escaped + "\"";
        }

        private string GetVersionToCheck()
        {
            var installerPath = UpdaterPathHelper.InstallerDownloadFile;
            var versionToCheck = AppInfo.GetVersion();
            // Only a file that passes TryVerifyFile supplies the version; a missing or failing
            // file keeps AppInfo.GetVersion.
            if (fileVerifier.TryVerifyFile(UpdaterPathHelper.InstallerDownloadFile))
                versionToCheck = System.Diagnostics.FileVersionInfo.GetVersionInfo(installerPath)?.FileVersion;
            return versionToCheck;
        }

        //Copy the updater files into the application data folder.
        //This needed to perform actions required by Updater
        //if Dravolia installed into protected directory like \ProgramData or \Program Files.
        private void MoveUpdaterToAppDataFolder()
        {
            try
            {
                // The target folder is cleared first so only files from the current source copy
                // remain.
                DeleteFolder(UpdaterPathHelper.UpdaterTargetFolder);
                DirectoryExtensions.DirectoryCopy(UpdaterPathHelper.UpdaterSourceFolder, UpdaterPathHelper.UpdaterTargetFolder, false);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Move updater out of source directory failed");
                // Rethrown so StartUpdate records the failure instead of launching an updater that
                // was not copied.
                throw;
            }
        }

        private void DeleteFolder(string folderPath)
        {
            if (Directory.Exists(folderPath))
            {
                Directory.Delete(folderPath, true);
            }
        }
    }
}
