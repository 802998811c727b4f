/*
 * Chooses the tray icon image path and animates it while connecting. GetIcon derives the path from
 * the connection manager's state, pending updates, the error service and the retriever's theme;
 * every subscribed event reassigns TrayIconUri, either from GetIcon or from a fixed path. While
 * the state is Authenticating, a 500 ms dispatcher timer alternates between two connecting icons,
 * and any other state stops it. Browser authentication events set the icon directly: an Authorize
 * start shows the disconnected icon after two seconds, while other types show error on start and
 * connected on finish. Dispose stops the timer and removes each subscription.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Windows.Connection;
using Dravolia.Client.Windows.Services;
using Dravolia.Client.Windows.Services.Auth;
using Dravolia.Client.Windows.Styles;
using Dravolia.Client.Windows.Update;
using Log = Dravolia.Client.Common.Infrastructure.Logs.Log;

namespace Dravolia.Client.Windows.Tray
{
    public class TrayIconViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Time between frame swaps; with two frames a full animation cycle takes one second.
        /// </summary>
        private readonly TimeSpan changeIconFrequency = TimeSpan.FromMilliseconds(500);
        private readonly IConnectionManager connectionManager;
        private readonly IThemeListener themeListener;
        private readonly IUpdateService updateService;
        private readonly IAuthenticationMonitor authenticationMonitor;
        private readonly ITrayIconRetriever iconRetriever;
        private readonly ErrorService errorService;
        private DispatcherTimer authStateAnimationTimer;
        private string trayIconUri;
        /// <summary>
        /// Frame selector for the animation; it only takes the values 0 and 1.
        /// </summary>
        private int ticks;

        public string TrayIconUri
        {
            get => trayIconUri;
            private set => Set(ref trayIconUri, value);
        }

        public TrayIconViewModel(
            IConnectionManager connectionManager,
            IThemeListener themeListener,
            IUpdateService updateService,
            IAuthenticationMonitor authenticationMonitor,
            ITrayIconRetriever iconRetriever,
            ErrorService errorService)
        {
            this.connectionManager = connectionManager;
            this.themeListener = themeListener;
            this.updateService = updateService;
            this.authenticationMonitor = authenticationMonitor;
            this.iconRetriever = iconRetriever;
            this.errorService = errorService;

            // The theme is copied first, so the first icon already follows the system theme.
            this.iconRetriever.IconTheme = themeListener.CurrentSystemTheme;
            // Computed before subscribing, so the icon has a value even if no event ever fires.
            TrayIconUri = GetIcon();

            connectionManager.StateChanged += OnStateChanged;
            themeListener.SystemThemeChanged += OnSystemThemeChanged;
            updateService.UpdateActionChanged += OnUpdatesAvailable;
            authenticationMonitor.BrowserAuthenticationStarted += OnBrowserAuthStarted;
            authenticationMonitor.BrowserAuthenticationFinished += OnBrowserAuthFinished;
            errorService.ErrorStatusChanged += OnErrorStatusChanged;

            // Created but not started here; StartAuthAnimation starts it. A DispatcherTimer ticks
            // on the dispatcher of the thread that creates it.
            authStateAnimationTimer = new DispatcherTimer { Interval = changeIconFrequency };
        }

        private void OnStateChanged(VisualConnectivityStatus state)
        {
            TrayIconUri = GetIcon();
            if (state == VisualConnectivityStatus.Authenticating)
            {
                StartAuthAnimation();
            }
            else
            {
                StopAuthAnimation();
            }

            // Recomputed after the timer is started or stopped; for Authenticating this shows the
            // first connecting frame until the timer's first tick.
            TrayIconUri = GetIcon();
        }

        private void OnUpdatesAvailable(object sender, UpdateActionEventArgs e)
        {
            // The icon change is marshalled to the UI dispatcher before the bound property is set.
            Application.Current.Dispatcher.Invoke(
                () =>
                {
                    TrayIconUri = GetIcon();
                });
        }

        private void OnErrorStatusChanged(ErrorServiceEventArgs args)
        {
            TrayIconUri = GetIcon();
        }

        private void OnSystemThemeChanged(object sender, SystemTheme theme)
        {
            // The theme is stored on the retriever first so GetIcon returns paths for the new
            // theme.
            iconRetriever.IconTheme = theme;
            TrayIconUri = GetIcon();
        }

        private async void OnBrowserAuthStarted(object sender, OauthEventArgs e)
        {
            if (e.OauthType == Dravolia.Client.Common.Data.OauthType.Authorize)
            {
                // The handler is async void, so the delay does not block the event; any icon set
                // during these two seconds is then overwritten by the disconnected icon.
                await Task.Delay(TimeSpan.FromSeconds(2));
                StopAuthAnimation();
                TrayIconUri = iconRetriever.DisconnectedIconPath;
            }
            else
            {
                TrayIconUri = iconRetriever.ErrorIconPath;
            }
        }

        private void OnBrowserAuthFinished(object sender, OauthEventArgs e)
        {
            if (e.OauthType == Dravolia.Client.Common.Data.OauthType.Authorize)
            {
                // Replays the state handler so both the icon and the animation match the manager's
                // current state.
                OnStateChanged(connectionManager.State);
            }
            else
            {
                TrayIconUri = iconRetriever.ConnectedIconPath;
            }
        }

        private string GetIcon()
        {
            VisualConnectivityStatus state = connectionManager.State;

            bool updatesAvailable = updateService.UpdatesAvailable;

            // An error while the manager is not running outranks both the state and pending
            // updates.
            if (!connectionManager.IsRunning && errorService.IsErrorStatus)
            {
                return iconRetriever.ErrorIconPath;
            }

            switch (state)
            {
                case VisualConnectivityStatus.Offline:
                    // Pending updates turn the offline icon into the error icon: Offline with
                    // UpdatesAvailable true gives ErrorIconPath, false gives DisconnectedIconPath.
                    return updatesAvailable ? iconRetriever.ErrorIconPath : iconRetriever.DisconnectedIconPath;
                case VisualConnectivityStatus.Authenticating:
                    // Since icon animation is on WPF, return 1st animation step
                    return iconRetriever.ConnectingIconPath1;
                case VisualConnectivityStatus.Online:
                    return iconRetriever.ConnectedIconPath;
                case VisualConnectivityStatus.Error:
                    return iconRetriever.ErrorIconPath;
                // Any state not listed above falls back to the disconnected icon.
                default:
                    return iconRetriever.DisconnectedIconPath;
            }
        }

        private void StartAuthAnimation()
        {
            // The guard keeps Tick from being subscribed twice; a second handler would flip the
            // frame twice per tick, leaving the icon unchanged.
            if (authStateAnimationTimer.IsEnabled)
            {
                return;
            }

            // Reset so the first tick always shows frame 2 after the frame 1 that GetIcon
            // returned.
            ticks = 0;
            authStateAnimationTimer.Tick += OnTimerTick;
            authStateAnimationTimer.Start();

            Log.Debug("TrayIcon animation STARTED");
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            // Trace: ticks 0 shows ConnectingIconPath2 and becomes 1; the next tick shows
            // ConnectingIconPath1 and returns to 0.
            TrayIconUri = ticks % 2 == 0 ? iconRetriever.ConnectingIconPath2 : iconRetriever.ConnectingIconPath1;
            ticks = (ticks + 1) % 2;
        }

        private void StopAuthAnimation()
        {
            // Stopping an idle timer is a no-op, so Dispose and non-authenticating states can call
            // this freely.
            if (!authStateAnimationTimer.IsEnabled)
            {
                return;
            }

            authStateAnimationTimer.Tick -= OnTimerTick;
            authStateAnimationTimer.Stop();

            Log.Debug("TrayIcon animation STOPPED");
        }

        /// <summary>
        /// Unhooks events and stops an animation that is still running.
        /// </summary>
        public void Dispose()
        {
            StopAuthAnimation();
            connectionManager.StateChanged -= OnStateChanged;
            themeListener.SystemThemeChanged -= OnSystemThemeChanged;
            updateService.UpdateActionChanged -= OnUpdatesAvailable;
            authenticationMonitor.BrowserAuthenticationStarted -= OnBrowserAuthStarted;
            authenticationMonitor.BrowserAuthenticationFinished -= OnBrowserAuthFinished;
            errorService.ErrorStatusChanged -= OnErrorStatusChanged;
        }
    }
}
