/*
 * Keeps the saved update action in step with the controller and downloads installers ahead of
 * time. A check runs at construction. Later checks come from an hourly timer that only acts once
 * more than a day has passed. Each check saves the server's action and flag, raises
 * UpdateActionChanged when the action changed, and downloads the installer when automatic updating
 * is possible and no verified installer is present.
 */
using GalaSoft.MvvmLight.Ioc;
using System;
using System.Threading;
using System.Threading.Tasks;
using Dravolia.Client.Common.FileVerification;
using Dravolia.Client.Common.Infrastructure;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Windows.Infrastructure;
using Dravolia.Client.Windows.Update.Models;

namespace Dravolia.Client.Windows.Update
{
    public class UpdateService : IUpdateService, IDisposable
    {
        private readonly IVersionChecker versionChecker;
        private readonly IInstallerDownloader installerDownloader;
        private readonly ICertificateVerifier fileVerifier;
        private readonly Timer timer;

        /// <summary>
        /// The minimum gap between timer-driven checks; hourly ticks are skipped until it has
        /// elapsed.
        /// </summary>
        private TimeSpan checkVersionInterval = TimeSpan.FromDays(1);
        /// <summary>
        /// Starts at DateTime.MinValue, so the first tick, one minute after construction, always
        /// checks.
        /// </summary>
        private DateTime lastTimerCallbackDate;
        private bool disposed = false;

        public UpdateService(IVersionChecker versionChecker, IInstallerDownloader installerDownloader, ICertificateVerifier fileVerifier)
        {
            this.versionChecker = versionChecker;
            this.installerDownloader = installerDownloader;
            this.fileVerifier = fileVerifier;

            // Next check will happen in 1 minute, after it - once per day.
            timer = new Timer(UpdateTimerHandle, null, TimeSpan.FromMinutes(1), TimeSpan.FromHours(1));
            CheckUpdatesAsync();
        }

        /// <summary>
        /// Mandatory always counts; Optional counts only when optional updates are allowed; None
        /// never does.
        /// </summary>
        public bool UpdatesAvailable => 
            UpdateAction == UpdateAction.Mandatory || (UpdateAction == UpdateAction.Optional && IsOptionalUpdatesAllowed);

        /// <summary>
        /// Requires both the AppInfo switch and the server flag that SaveUserSettings stored.
        /// </summary>
        public bool IsOptionalUpdatesAllowed =>
            !AppInfo.NoOptionalUpdates && UserSettings.Default.UpdateSettings.AutoUpdatesAllowed;

        public UpdateAction UpdateAction => UserSettings.Default.UpdateSettings.UpdateAction;

        public event EventHandler<UpdateActionEventArgs> UpdateActionChanged;

        private async void UpdateTimerHandle(object state)
        {
            if ((DateTime.Now - lastTimerCallbackDate) > checkVersionInterval)
            {
                await CheckUpdatesAsync();
                // Taken after the check finishes, so the next day is measured from its end.
                lastTimerCallbackDate = DateTime.Now;
            }
        }

        public async Task CheckUpdatesAsync(string version = "")
        {
            // Before onboarding nothing is checked, saved or downloaded, and no event is raised.
            if (!UserSettings.Default.IsOnboardingCompleted)
            {
                Log.Info("Onboarding is not completed. Skipping CheckUpdates.");
                return;
            }

            try
            {
                if (string.IsNullOrEmpty(version))
                    version = AppInfo.GetVersion();

                // ConfigureAwait(false) lets the rest, including the UpdateActionChanged event,
                // continue on a thread-pool thread.
                var updateInfo = await versionChecker.CheckForUpdates(version).ConfigureAwait(false);
                RenewUpdateInfo(updateInfo);

                if (updateInfo.CanUpdate)
                {
                    var installerPath = UpdaterPathHelper.InstallerDownloadFile;
                    // An existing installer that verifies is reused; otherwise one is fetched to
                    // the path that UpdateRunner.GetVersionToCheck reads.
                    if (fileVerifier.TryVerifyFile(installerPath) == false)
                        installerDownloader.DownloadInstaller(updateInfo?.DownloadableInstallerUrl, UpdaterPathHelper.InstallerDownloadFile);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "CheckUpdatesAsync failed");
            }
        }

        private void RenewUpdateInfo(VersionInfoModel updatesInfo)
        {
            // Read before saving because UpdateAction reads the saved setting; read afterwards, it
            // would always equal the new value.
            var previousUpdateStatus = UpdateAction;
            SaveUserSettings(updatesInfo);

            if (previousUpdateStatus != updatesInfo.UpdateAction)
            {
                Log.Info("UpdateAction changed. Invoke event UpdateActionChanged");
                // Example: saved None, server returns Optional with auto_update true, and AppInfo
                // allows optional updates, so the event carries Optional and true.
                UpdateActionChanged?.Invoke(this, new UpdateActionEventArgs(updatesInfo.UpdateAction, updatesInfo.AllowAutomaticUpdates && IsOptionalUpdatesAllowed));
            }
        }

        private static void SaveUserSettings(VersionInfoModel versionInfo)
        {
            UserSettings.Default.UpdateSettings.UpdateAction = versionInfo.UpdateAction;
            UserSettings.Default.UpdateSettings.AutoUpdatesAllowed = versionInfo.AllowAutomaticUpdates;
            UserSettings.Default.Save();
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls do nothing after the first.
            if (disposed)
                return;

            if (disposing)
                timer?.Dispose();

            disposed = true;
        }
    }
}
