/*
 * Handles the result the updater reports on the next start. A status code of zero counts as
 * success: leftover installer and updater files are removed and the pending update action is reset
 * to None. Every call records whether the last update failed and saves the settings.
 */
using System;
using System.Threading.Tasks;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Common.Retry;
using Dravolia.Client.Windows.Infrastructure.CommandLine;

namespace Dravolia.Client.Windows.Update
{
    /// <summary>
    /// Perform actions triggered by the Updater.exe
    /// </summary>
    public class AfterUpdateAction
    {
        private const int SuccessfulStatusCode = 0;

        internal void Handle(StartOptions options)
        {
            Log.Info($"{nameof(AfterUpdateAction)}. Update StatusCode = {options.UpdateStatusCode}");

            if (options.UpdateStatusCode == SuccessfulStatusCode)
            {
                RemovePreviousUpdateFiles();
                UserSettings.Default.UpdateSettings.UpdateAction = Models.UpdateAction.None;
            }
            // Written for every status code, so a success clears a failure flag left by an earlier
            // attempt.
            UserSettings.Default.UpdateSettings.LastUpdateFailed = options.UpdateStatusCode != SuccessfulStatusCode;
            UserSettings.Default.Save();
        }

        private async Task RemovePreviousUpdateFiles()
        {
            Log.Info("Clear previous update data");

            try
            {
                // This is the common application data folder the updater was copied into, and it
                // is deleted recursively with its contents.
                string targetFolderPath = UpdaterPathHelper.UpdaterTargetFolder;
                var retryExecutor = new RetryExecutor(new RetryStrategy(3, 5));
                // Deletion goes through RetryExecutor so a transient failure, such as a file still
                // in use, can be retried before the error reaches the catch below.
                await retryExecutor.RetryAsync(() =>
                {
                    // Delete the file after installation
                    if (System.IO.File.Exists(UpdaterPathHelper.InstallerDownloadFile))
                        System.IO.File.Delete(UpdaterPathHelper.InstallerDownloadFile);

                    // Remove whole temporary directory
                    if (System.IO.Directory.Exists(targetFolderPath))
                        System.IO.Directory.Delete(targetFolderPath, true);
                });
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Delete previous update files failed");
            }
        }
    }
}
