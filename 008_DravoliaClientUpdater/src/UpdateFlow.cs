/*
 * Runs the update pipeline on a background thread: optional installer download, waiting for the
 * main app to exit, stopping the Windows service and running the installer silently. Each stage
 * reports a ProgressStep to the window. Whatever the outcome, the finally block restarts the
 * service, relaunches the app with the resulting status code and ends the process with that code.
 * Installer failures arrive as MsiExitCodeException and are filtered before being reported to
 * Sentry; any other exception is logged and reported.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using Dravolia.Client.Common.FileVerification;
using Dravolia.Client.Common.Infrastructure;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Common.Infrastructure.Logs.NLog;
using Dravolia.Client.Common.Threading;
using Dravolia.Client.Common.Extensions;
using Dravolia.Client.Common.Retry;
using Dravolia.Client.Updater.CommandLine;
using Dravolia.Client.Updater.Exceptions;

namespace Dravolia.Client.Updater
{
    internal class UpdateFlow
    {
        const string InstallerFileName = "DravoliaInstaller.exe";
        /// <summary>
        /// Timeout.Infinite (-1): the installer is waited on with no time limit.
        /// </summary>
        const int WaitInstallerMilliseconds = Timeout.Infinite;
        private readonly StartOptions updateParams;
        private readonly IProgress<ProgressStep> updateProgress;
        private readonly string installerPath;
        private readonly ICertificateVerifier fileVerifier;

        /// <summary>
        /// Initializes a new instance of <see cref="UpdateFlow"/>
        /// </summary>
        /// <param name="updateParams">Start update parameters</param>
        /// <param name="progress">Progress reporter</param>
        public UpdateFlow(
            StartOptions updateParams,
            IProgress<ProgressStep> progress)
        {
            this.updateParams = updateParams;
            this.updateProgress = progress;
            this.fileVerifier = new FileCertificateVerifier();
            // The installer is downloaded to, and run from, the updater's own base directory.
            this.installerPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, InstallerFileName);
        }

        public async Task RunAsync()
        {
            // Moves the rest of the flow off the UI thread so the progress window stays
            // responsive.
            await ContextEx.SwitchToThreadPool(false);
            Log.Debug("UpdateFlow start");

            // Starts as Failure (2) and becomes Success (0) only when every stage finishes without
            // throwing.
            var updateStatus = ExitCode.Failure;
            try
            {
                if (updateParams.FetchInstaller)
                {
                    await DownloadInstaller(new Uri(updateParams.DownloadUri));
                }

                await DravoliaExitWaitAsync();
                StopWinService();
                await InstallNewVersion();
                updateStatus = ExitCode.Success;
            }
            catch (Exceptions.MsiExitCodeException ex)
            {
                // For example, exit code 1618 is logged but not sent to Sentry; updateStatus stays
                // Failure, so the app is relaunched with "--update-statuscode 2" and the process
                // exits with 2.
                HandleMsiErrors(ex);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Updater pipeline failed");
                SentryClient.SendException(ex);
            }
            finally
            {
                // Runs on every path, including failures, so the service is restarted and the app
                // relaunched even when the install did not happen.
                StartWinService();
                RunDravolia(updateStatus);
                Log.Info($"{nameof(UpdateFlow)} finished with status code = {updateStatus}");
                Environment.Exit(updateStatus);
            }
        }

        private void HandleMsiErrors(Exceptions.MsiExitCodeException ex)
        {
            Log.Error(ex, $"Updater pipeline exception. MSI failed with code = {ex.ExitCode}.");

            // These two codes are only logged; every other installer exit code is also sent to
            // Sentry.
            if (ex.ExitCode == 1603 || ex.ExitCode == 1618)
            {
                /*
                 * 1603 = Fatal error during installation.
                 * 1618 = Another installation is already in progress.
                 * https://docs.microsoft.com/en-us/windows/win32/msi/error-codes
                */
                return;
            }

            SentryClient.SendException(ex);
        }

        private async Task DravoliaExitWaitAsync()
        {
            Log.Debug($"Check {updateParams.AppName} is not running. ProgressStep = {ProgressStep.Prepare}");

            updateProgress.Report(ProgressStep.Prepare);
            // The app is matched by name and by path, so a same-named process at another path is
            // not counted.
            if (updateParams.AppName.IsProcessRunning(updateParams.AppPath))
            {
                // Re-checks whether the app is running through a CircuitExecutor configured with 5
                // and 5 seconds; a false result leads to the forced kill below.
                var isExit = await new CircuitExecutor(5, TimeSpan.FromSeconds(5))
                    .ExecuteAsync(() => updateParams.AppName.IsProcessRunning(updateParams.AppPath), false);

                if (!isExit)
                {
                    Log.Error($"Failed to wait until {updateParams.AppName} terminates, finish update...");
                    KillStuckProcess();
                }
            }
            Log.Info($"{updateParams.AppName} application is not running, proceed with update...");
        }

        private void KillStuckProcess() 
        {
            // Only the first matching process is killed; when none is found, instance is null and
            // both calls are skipped.
            var instance = updateParams.AppName.FindProcesses(updateParams.AppPath).FirstOrDefault();
            instance?.Kill();
            instance?.WaitForExit(milliseconds: 1000);
        }

        private void StopWinService()
        {
            Log.Debug("StopWinService");

            try
            {
                // Failures here are only logged, so the install still runs when the service is
                // missing or cannot be stopped.
                var service = new ServiceController(AppPaths.Instance.DravoliaServiceName);
                service.Stop();
            }
            catch (Exception ex)
            {
                Log.Error(ex, "StopWinService failed");
            }
        }

        private void StartWinService()
        {
            Log.Debug("StartWinService");

            try
            {
                var service = new ServiceController(AppPaths.Instance.DravoliaServiceName);
                // Skips Start when the service is already running, so a stop that failed earlier
                // does not make this step fail too.
                if (service.Status != ServiceControllerStatus.Running)
                {
                    service.Start();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "StartWinService failed");
                // The failure is wrapped with the Update step so the Sentry event shows which
                // stage it belongs to.
                SentryClient.SendException(new UpdaterException(ProgressStep.Update, "Start WinService failed", ex));
            }
        }

        private async Task DownloadInstaller(Uri uri)
        {
            Log.Debug($"Start download installer. ProgressStep = {ProgressStep.Download}");

            updateProgress.Report(ProgressStep.Download);
            var downloader = new InstallerDownloader(fileVerifier);
            // The downloader gets the same certificate verifier that later checks the installer
            // before it is run.
            var success = await downloader.DownloadInstallerAsync(uri, this.installerPath);

            if (!success) 
            {
                // Caught by the general handler in RunAsync, which logs and reports it; the
                // remaining stages are skipped.
                throw new UpdaterException(ProgressStep.Download, "Download installer failed");
            }

            Log.Info("Download installer finished");
        }

        private async Task InstallNewVersion()
        {
            Log.Debug($"Start update. ProgressStep = {ProgressStep.Update}");

            updateProgress.Report(ProgressStep.Update);

            var args = "/qn ";
			if (App.LoggingEnabled)
            {
                var msiLogFile = Path.Combine(NLogManager.Current.GetLogsFolder(), "updater.msi.log");
                args += $"/l*v \"{msiLogFile}\"";
            }

            Log.Info("Installing... " + this.installerPath);
            var process = new Process
            {
                StartInfo = new ProcessStartInfo
                {
                    Arguments = args,
                    FileName = this.installerPath,
                    Verb = "runas"
                }
            };

            // Started through VerifyAndStart with the certificate verifier, elevated through the
            // runas verb.
            process.VerifyAndStart(this.fileVerifier);
            Log.Info("InstallNewVersion: Update is in progress. Waiting process exit...");
            // Waits until the installer exits, however long it runs, since ExitCode can only be read
            // then.
            await process.WaitForExitAsync(WaitInstallerMilliseconds);

            // Any non-zero installer exit code becomes an MsiExitCodeException, which RunAsync
            // handles separately from other errors.
            if (process.ExitCode != 0)
            {
                throw new MsiExitCodeException(process.ExitCode);
            }
            Log.Info("Update applied successfully.");
        }

        private void RunDravolia(int updateStatusCode)
        {
            // Tells the relaunched app how the update ended, for example "--update-statuscode 0"
            // after a successful install.
            var args = $"--update-statuscode {updateStatusCode}";

            var process = new Process
            {
                StartInfo = new ProcessStartInfo
                {
                    Arguments = args,
                    FileName = updateParams.AppPath,
                    Verb = "runas"
                }
            };

            Log.Info($"Opening {updateParams.AppPath} {args}");
            process.VerifyAndStart(this.fileVerifier);
        }
    }
}
