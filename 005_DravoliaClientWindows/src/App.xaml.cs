/*
 * Starts and stops the WPF client. OnStartup sets up logging, crash reporting, the settings
 * upgrade and the link scheme. It then stops early if another instance of the app holds the
 * single-instance guard, or if a login-time launch is turned off in settings. The parsed
 * command-line options decide whether after-update handling runs. After that it creates the
 * service locator, link listener, dispatcher helper and tray controller, and it opens the join
 * window until onboarding is completed. OnExit releases these and must cope with members left null
 * by an early shutdown.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using CommandLine;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Threading;
using Hardcodet.Wpf.TaskbarNotification;
using Dravolia.Client.Common;
using Dravolia.Client.Common.Extensions;
using Dravolia.Client.Common.Infrastructure;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Common.Infrastructure.Logs.NLog;
using Dravolia.Client.Common.Infrastructure.Sentry;
using Dravolia.Client.Common.Windows;
using Dravolia.Client.Windows.Connection;
using Dravolia.Client.Windows.Extensions;
using Dravolia.Client.Windows.Infrastructure;
using Dravolia.Client.Windows.Infrastructure.CommandLine;
using Dravolia.Client.Windows.Infrastructure.MagicLink;
using Dravolia.Client.Windows.Onboarding;
using Dravolia.Client.Windows.Settings;
using Dravolia.Client.Windows.Tray;
using Dravolia.Client.Windows.Update;
using Dravolia.Client.Windows.ViewModel;

namespace Dravolia.Client.Windows
{
    public partial class App
    {
        /// <summary>
        /// Kept for the app's whole lifetime so that OnExit can dispose the guard.
        /// </summary>
        private LimitSingleInstance limitSingleInstance;
        public TrayController TrayController { get; private set; }
        internal StartOptions StartupOptions { get; private set; }

        protected override void OnStartup(StartupEventArgs e)
        {
            NLogManager.Current.Init();
            NLogManager.Current.SetDebugMode(UserSettings.Default.DebugLogsEnabled);
            AppPaths.Init(AppInfo.Environment);
            SentryClient.Current.Init(new SentryData(), UserSettings.Default.ShareCrashReportsEnabled);
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            UpdateSettings();
            AppSchemeRegister.Register();
            MagicLinkExecutor.Run(null);
            if (!EnsureSingleInstance())
                return;
            Log.Info("Start Dravolia Client");
            EnvironmentInfo.LogEnvironmentReport();

            StartupOptions = ParseStartupArgs(e.Args);
            // No arguments give null options, which count as a normal launch. Only a login-time
            // launch is cancelled, and only when the user has turned off starting at login.
            if ((StartupOptions?.UserLogin ?? false) == true && !UserSettings.Default.StartAtLogin)
            {
                Log.Info("Start at login is disabled for the current user. Closing the app.");
                Shutdown();
                return;
            }

            if (StartupOptions?.StartAfterUpdate==true)
            {
                new AfterUpdateAction().Handle(StartupOptions);
            }

            Resources["Locator"] = new DravoliaServiceLocator();
            MagicLinkExecutor.Listen();

            DispatcherHelper.Initialize();
            var icon = (TaskbarIcon) FindResource(@"NotifyIcon");
            TrayController = new TrayController(icon);
            // IsOnboardingCompleted defaults to False, so a first run opens the join window and
            // later runs start with the tray icon alone.
            if (!UserSettings.Default.IsOnboardingCompleted)
                Current.ShowWindow<JoinNetworkWindow>();
            base.OnStartup(e);
        }

        private StartOptions ParseStartupArgs(string[] args)
        {
            // An empty argument list returns null rather than default options, so callers treat
            // null as a plain launch.
            if (args.Length == 0)
                return null;
            Log.Info("Parse event args " + args.ToJson());
            StartOptions parsedOptions = null;
            // Unknown arguments are ignored so extra flags do not fail the parse. On failure the
            // method only logs the errors and returns null.
            new Parser(with => { with.IgnoreUnknownArguments = true; }).ParseArguments<StartOptions>(args)
                .WithParsed(options =>
                {
                    parsedOptions = options;
                    // Only the updater passes the status code, so only its launch is an after-update
                    // start.
                    parsedOptions.StartAfterUpdate = args.Any(arg => arg.StartsWith("--update-statuscode"));
                    Log.Info("Parsed " + parsedOptions?.ToJson());
                })
                .WithNotParsed(errors =>
                {
                    // Each error becomes "text; " and repeats are dropped. Two identical errors A
                    // therefore log "A; " once.
                    var failureMessage = string.Concat(errors.Select(error => $"{error}; ").Distinct());
                    Log.Error("Dravolia failed to parse StartOptions. " + failureMessage);
                });
            return parsedOptions;
        }

        private void UpdateSettings()
        {
            // NeedsUpgrade defaults to True, so it is true whenever the settings start fresh.
            // Upgrade pulls in the values saved by the previous version, and clearing and saving
            // the flag makes this run once.
            if (!UserSettings.Default.NeedsUpgrade)
                return;
            UserSettings.Default.Upgrade();
            UserSettings.Default.NeedsUpgrade = false;
            UserSettings.Default.Save();
            Log.Debug("UserSettings.Default upgraded");
        }

        protected override void OnExit(ExitEventArgs e)
        {
            Log.Info("Application shutdown started");
            // The null checks matter because OnExit also runs after the early Shutdown calls in
            // OnStartup, when the tray was never created.
            TrayController?.Dispose();
            // Checking registration first avoids resolving a connection manager that was never
            // registered during this run.
            if (SimpleIoc.Default.IsRegistered<IConnectionManager>())
                SimpleIoc.Default.GetInstance<IConnectionManager>()?.Disconnect();
            limitSingleInstance?.Dispose();
            Log.Info("Exit Dravolia client");
            // Logging is shut down last so that the messages above are flushed.
            NLogManager.Current.Shutdown();
            base.OnExit(e);
        }

        private bool EnsureSingleInstance()
        {
            limitSingleInstance = new LimitSingleInstance(AppInfo.AppGuid);
            // There are three outcomes. With no other holder, startup continues. If another
            // instance of the current app is running, this one shuts down. Otherwise the foreign
            // holder is logged and this instance keeps running.
            if (!limitSingleInstance.IsAnotherInstanceRunning())
                return true;
            if (ProcessExtensions.AnotherInstanceOfCurrentAppIsRunning())
            {
                Shutdown();
                return false;
            }

            Log.Warning("Mutex hold by another process running from a different location.");
            return true;
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject may not be an Exception, and then null is logged with the message.
            // NLog is shut down afterwards so the entry is flushed before the process can end.
            Log.Fatal(e.ExceptionObject as Exception, "Unhandled Exception");
            NLogManager.Current.Shutdown();
        }

        private void TaskbarIcon_TrayContextMenuOpen(object sender, RoutedEventArgs e)
        {
            // Scrolls the first ScrollViewer inside the tray menu to its end each time the menu
            // opens. Every step is null-conditional, so a missing tray, menu or viewer is skipped.
            TrayController?.TaskbarIcon?.ContextMenu?.GetDescendantByType<ScrollViewer>()?.ScrollToEnd();
        }
    }
}
