/*
 * Keeps the tray context menu's item list and rebuilds it with TrayMenuBuilder whenever the menu
 * may need to change: update actions, connection state changes, re-authorization starting or
 * finishing, service resource updates and the onboarding flag in user settings. Each rebuild
 * replaces the whole MenuItems collection on the UI dispatcher, so bindings see one property
 * change per event. Theme changes do not rebuild items; they refresh the default style of the
 * taskbar icon's context menu instead. Dispose removes each subscription made in the constructor;
 * UserSettings.Default is shared, so its handler would otherwise keep this view model reachable.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using ModernWpf;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Windows.Connection;
using Dravolia.Client.Windows.Connection.Resources;
using Dravolia.Client.Windows.Services;
using Dravolia.Client.Windows.Services.Auth;
using Dravolia.Client.Windows.Tray.DynamicTrayMenu.Builders;
using Dravolia.Client.Windows.Tray.DynamicTrayMenu.MenuItems;
using Dravolia.Client.Windows.Update;
using AppInfo = Dravolia.Client.Windows.Infrastructure.AppInfo;
using Log = Dravolia.Client.Common.Infrastructure.Logs.Log;

namespace Dravolia.Client.Windows.Tray.DynamicTrayMenu
{
    public class TrayContextMenuViewModel : ViewModelBase, IDisposable
    {
        private TrayMenuBuilder builder;

        private IConnectionManager connectionManager;
        private IAuthenticationMonitor authenticationMonitor;
        private IUpdateService updateService;
        private IThemeListener themeListener;
        private IConnectionResources connectionResources;
        
        /// <summary>
        /// Empty placeholder that the synchronous first build at the end of the constructor
        /// replaces.
        /// </summary>
        private IEnumerable<Control> menuItems = new List<Control>();

        public TrayContextMenuViewModel(
            IConnectionManager connectionManager,
            IAuthenticationMonitor authenticationMonitor,
            IUpdateService updateService,
            IThemeListener themeListener,
            IConnectionResources connectionResources,
            TrayMenuBuilder trayMenuBuilder,
            TrayIconViewModel iconViewModel)
        {
            this.connectionManager = connectionManager;
            this.authenticationMonitor = authenticationMonitor;
            this.updateService = updateService;
            this.themeListener = themeListener;
            this.connectionResources = connectionResources;
            builder = trayMenuBuilder;
            IconViewModel = iconViewModel;

            updateService.UpdateActionChanged += OnNewUpdates;
            connectionManager.StateChanged += OnStateChanged;
            authenticationMonitor.BrowserAuthenticationStarted += OnBrowserAuthStarted;
            authenticationMonitor.BrowserAuthenticationFinished += OnBrowserAuthFinished;
            themeListener.ApplicationThemeChanged += OnAppThemeChanged;
            connectionResources.ResourcesUpdated += OnSDDataChanged;
            UserSettings.Default.PropertyChanged += OnSettingsChanged;

            // Built once up front so the menu has items before any of the events above fires.
            UpdateItems();
        }

        public string TrayToolTipInfo => AppInfo.AppName;

        public IEnumerable<Control> MenuItems
        {
            get => menuItems;
            // Set raises PropertyChanged so the bound context menu picks up the newly built
            // collection.
            private set => Set(ref menuItems, value);
        }

        public TrayIconViewModel IconViewModel { get; }

        private void OnSettingsChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only the onboarding completion flag changes the menu; every other settings property
            // is ignored here.
            if (e.PropertyName == nameof(UserSettings.IsOnboardingCompleted))
            {
                UpdateItems();
            }
        }

        private void OnBrowserAuthFinished(object sender, OauthEventArgs e)
        {
            // Only re-authorization alters the menu; a plain Authorize flow finishing causes no
            // rebuild.
            if (e.OauthType == Dravolia.Client.Common.Data.OauthType.ReAuthorize)
            {
                UpdateItems();
            }
        }

        private void OnBrowserAuthStarted(object sender, OauthEventArgs e)
        {
            // Same filter as the finish handler, so a re-authorization causes exactly two
            // rebuilds: one at start and one at finish.
            if (e.OauthType == Dravolia.Client.Common.Data.OauthType.ReAuthorize)
            {
                UpdateItems();
            }
        }

        private void OnStateChanged(VisualConnectivityStatus status)
        {
            // The Authenticating state is skipped, so no rebuild happens for it; the next state
            // that follows it triggers the rebuild.
            if (status == VisualConnectivityStatus.Authenticating)
            {
                return;
            }

            UpdateItems();
        }

        private void OnNewUpdates(object sender, UpdateActionEventArgs e)
        {
            UpdateItems();
        }

        private void OnSDDataChanged(object sender, ResourcesUpdatedEventArgs e)
        {
            UpdateItems();
        }

        private void UpdateItems()
        {
            // Dispatcher.Invoke runs the build on the UI thread, where WPF controls must be
            // created, and blocks the raising thread until the new items are assigned.
            Application.Current.Dispatcher.Invoke(() =>
            {
                MenuItems = builder.Build();
            });
        }

        /// <summary>
        /// Theme changes leave the items alone and only refresh the style of the existing context
        /// menu.
        /// </summary>
        private void OnAppThemeChanged(object sender, ApplicationTheme theme)
        {
            var trayController = SimpleIoc.Default.GetInstance<ITrayController>() as TrayController;

            // Need to update default menu style because necessary dynamic resources are cached
            Application.Current.Dispatcher.Invoke(
                () =>
                {
                    trayController.TaskbarIcon.ContextMenu.UpdateDefaultStyle();
                });
        }

        /// <summary>
        /// Each line undoes one subscription from the constructor, so the two lists must be kept in
        /// step when events are added.
        /// </summary>
        public void Dispose()
        {
            updateService.UpdateActionChanged -= OnNewUpdates;
            connectionManager.StateChanged -= OnStateChanged;
            authenticationMonitor.BrowserAuthenticationStarted -= OnBrowserAuthStarted;
            authenticationMonitor.BrowserAuthenticationFinished -= OnBrowserAuthFinished;
            themeListener.ApplicationThemeChanged -= OnAppThemeChanged;
            connectionResources.ResourcesUpdated -= OnSDDataChanged;
            UserSettings.Default.PropertyChanged -= OnSettingsChanged;
        }
    }
}
