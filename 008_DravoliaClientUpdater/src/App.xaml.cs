/*
 * Runs the updater process from start to exit. Startup sets up Sentry and the app paths, then
 * parses the command line into the shared static updateParams and optionally starts logging. It
 * exits with Failure when parsing fails and with UpdaterIsRunning when another instance holds the
 * named mutex. Otherwise it applies the theme, starts UpdateFlow against a progress reporter and
 * shows the progress window. The flow's own Environment.Exit normally ends the process with the
 * update status.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Threading;
using System.Windows;
using CommandLine;
using Dravolia.Client.Common.Infrastructure;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Common.Infrastructure.Logs.NLog;
using Dravolia.Client.Common.Windows;
using Dravolia.Client.Updater.CommandLine;
using Dravolia.Client.Common.Infrastructure.SSLPinning;

namespace Dravolia.Client.Updater
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private const string MutexName = "Dravolia.Windows.Updater.E9325E73-8C51-4D15-A2E4-DF4E082F95B6";
        /// <summary>
        /// Created at type initialisation with initiallyOwned true; the owner check that decides
        /// whether this instance may run is the WaitOne call in OnStartup.
        /// </summary>
        private static readonly Mutex Mutex = new Mutex(true, MutexName);
        private static StartOptions updateParams;
        private ApiCertificateValidationService sslPinningService;

        public static bool LoggingEnabled
        {
            get
            {
                // A missing key gives null and an unparsable value makes TryParse fail; both leave
                // result false, so logging is on only for a literal "true" (any letter case).
                bool.TryParse(ConfigurationManager.AppSettings["LogEnabled"], out var result);
                return result;
            }
        }

        private void InitLogs(StartOptions startOptions)
        {
            const string logLayout = "${longdate} ${level} ${callsite:includeNamespace=false:skipFrames=1:cleanNamesOfAsyncContinuations=true} ${message} ${exception:format=type,message}";
            NLogManager.Current.Init(AppPaths.Instance.DravoliaName, "updater", logLayout);
            // updateParams is still null here when parsing failed, so debug mode is left at its
            // default.
            if (startOptions != null)
            {
                NLogManager.Current.SetDebugMode(startOptions.Verbose);
            }
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            SentryClient.Init();
            AppPaths.Init(ConfigurationManager.AppSettings["Environment"]);
            // With unknown arguments ignored, extra flags don't cause NotParsed; a missing
            // required --app-path still does.
            var parserResult = new Parser(with => with.IgnoreUnknownArguments = true)
                .ParseArguments<StartOptions>(e.Args)
                .WithParsed(options =>
                {
                    updateParams = options;
                });

            // Logs are set up before the parse result is checked, so a parse failure can still be
            // written to the log.
            if (LoggingEnabled)
            {
                InitLogs(updateParams);
                Log.Info("Logs init from debug mode");
            }

            if (parserResult.Tag == ParserResultType.NotParsed)
            {
                parserResult
                    .WithNotParsed<StartOptions>(errors =>
                    {
                        // Each error becomes "error; " and Distinct drops repeated texts before
                        // they are joined into one line.
                        var message = string.Concat(errors.Select(error => $"{error}; ").Distinct());
                        Log.Error("Updater failed to parse StartOptions. " + message);
                    });

                Environment.Exit(ExitCode.Failure);
            }

            // Reached only with parsed options, because the NotParsed branch ends the process, so
            // updateParams is non-null here.
            SentryClient.UpdateScope(updateParams.TenantSlug, updateParams.UserId);
            Log.Info("Start AlsaVik");
            EnvironmentInfo.LogEnvironmentReport();

            // A zero timeout makes this a non-blocking check; false means another process holds
            // the mutex.
            if (!Mutex.WaitOne(TimeSpan.Zero, true))
            {
                Log.Warning("Updater is already running, exit.");
                Environment.Exit(ExitCode.UpdaterIsRunning);
            }

            // Runs before any window is created, so the progress window is built with the chosen
            // theme dictionary.
            Dravolia.Client.Updater.Themes.ThemeHelper.InitApplicationTheme();
            sslPinningService = new ApiCertificateValidationService();
            StartUpdate();

            Environment.Exit(ExitCode.Success);
        }

        private static void StartUpdate()
        {
            // Progress<T> captures the synchronization context current at construction, and
            // ProgressChanged handlers are raised through it.
            var updateProgress = new Progress<ProgressStep>();
            var updater = new UpdateFlow(updateParams, updateProgress);

            var window = new UpdateInProgressView(updateProgress);
            // Not awaited, so ShowDialog can run the window's message loop while the flow
            // proceeds.
            updater.RunAsync();
            window.ShowDialog();
        }
    }
}
