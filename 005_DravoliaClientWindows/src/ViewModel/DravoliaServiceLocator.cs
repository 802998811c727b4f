/*
 * Builds the application's dependency container when constructed and exposes view models as
 * properties for binding. The constructor points the CommonServiceLocator facade at MVVM Light's
 * default SimpleIoc. It then registers services, applies UI test profiles from the startup
 * options, registers the tray menu builders and finally registers the view models. Services and
 * some view models come from the container's cache and are shared, while the join-network and
 * notification view models are built anew on each property read. Several interfaces are mapped by
 * factory lambdas onto one concrete registration so they share a single instance.
 */
using CommonServiceLocator;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using System.Linq;
using System.Windows;
using Dravolia.Client.Common.Infrastructure;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Common.Infrastructure.SSLPinning;
using Dravolia.Client.Common.Infrastructure.UriLauncher;
using Dravolia.Client.Common.Windows;
using Dravolia.Client.Common.Windows.SystemInfo;
using Dravolia.Client.Common.FileVerification;
using Dravolia.Client.Common.ControllerNetwork.Validators;
using Dravolia.Client.Windows.Connection;
using Dravolia.Client.Windows.Connection.PreconnectionChecks;
using Dravolia.Client.Windows.Connection.Service;
using Dravolia.Client.Windows.Infrastructure.CommandLine;
using Dravolia.Client.Windows.Notifications;
using Dravolia.Client.Windows.Notifications.TrayBalloons;
using Dravolia.Client.Windows.Notifications.TrayBalloons.PreconnectionChecks;
using Dravolia.Client.Windows.Notifications.TrayBalloons.Update;
using Dravolia.Client.Windows.Onboarding;
using Dravolia.Client.Windows.Services;
using Dravolia.Client.Windows.Services.Auth;
using Dravolia.Client.Windows.Services.Auth.Launchers;
using Dravolia.Client.Windows.Styles;
using Dravolia.Client.Windows.Tray;
using Dravolia.Client.Windows.Tray.DynamicTrayMenu;
using Dravolia.Client.Windows.Tray.DynamicTrayMenu.Builders;
using Dravolia.Client.Windows.Tray.Helpers;
using Dravolia.Client.Windows.Tray.TrayPopup;
using Dravolia.Client.Windows.Update;
using Dravolia.Client.Windows.Update.ViewModels;
using Dravolia.Client.Windows.UITestProfiles;
using Dravolia.Client.Windows.Connection.Resources;

namespace Dravolia.Client.Windows.ViewModel
{
    public class DravoliaServiceLocator
    {
        public DravoliaServiceLocator()
        {
            // Must run first: the view model properties below resolve through
            // ServiceLocator.Current, which only works once this provider has been set.
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);
            RegisterServices();
            ConfigureUITestProfiles();
            RegisterTrayMenuBuilder();
            RegisterViewModels();
        }

        #region Configuration

        /// <summary>
        /// Acts only when the running App's StartupOptions is a StartOptions holding at least one
        /// test profile; null options or a null or empty profile list leave the configuration
        /// untouched.
        /// </summary>
        private static void ConfigureUITestProfiles()
        {
            if ((Application.Current as App).StartupOptions is StartOptions startOptions)
            {
                if (startOptions.TestProfiles != null && startOptions.TestProfiles.Any())
                {
                    Log.Info("ConfigureUITestProfiles");
                    TestProfilesConfiguration.ConfigureAll(startOptions.TestProfiles);
                }
            }
        }

        private void RegisterServices()
        {
            // Passing true makes SimpleIoc construct the instance during registration, so every
            // dependency its constructor resolves must already be registered above it; the same
            // holds for each later registration that passes true.
            SimpleIoc.Default.Register<ApiCertificateValidationService>(true);
            SimpleIoc.Default.Register<ErrorService>();

            SimpleIoc.Default.Register<IServiceEndpoint, ServiceConnectionEndpoint>();
            SimpleIoc.Default.Register<ServiceCommunication>();
            // These factory lambdas resolve the cached ServiceCommunication, so
            // IServiceCommunication and IChannelEvents hand out the same object as the concrete
            // registration rather than separate instances.
            SimpleIoc.Default.Register<IServiceCommunication>(() => SimpleIoc.Default.GetInstance<ServiceCommunication>());
            SimpleIoc.Default.Register<IChannelEvents>(() => SimpleIoc.Default.GetInstance<ServiceCommunication>());
            SimpleIoc.Default.Register<ServiceKeepAliveMonitor>(true);

            SimpleIoc.Default.Register<IClientPreconnectionChecksRunner, ClientPreconnectionChecksRunner>();

            SimpleIoc.Default.Register<IConnectionConfigBuilder, ConnectionConfigBuilder>();

            SimpleIoc.Default.Register<ConnectionServiceManager>();
            // IConnectionManager and IConnectionResources both map to the single cached
            // ConnectionServiceManager; CommonViewModel receives this instance through
            // IConnectionManager.
            SimpleIoc.Default.Register<IConnectionManager>(() => SimpleIoc.Default.GetInstance<ConnectionServiceManager>());

            SimpleIoc.Default.Register<IConnectionResources>(() => SimpleIoc.Default.GetInstance<ConnectionServiceManager>());
            SimpleIoc.Default.Register<ISystemInfoCommandsFactory, SystemInfoCommandsFactory>();
            SimpleIoc.Default.Register<ISystemInfoController, SystemInfoController>();

            SimpleIoc.Default.Register<TroubleshootService>();

            // These factories read App.TrayController when first resolved, not at registration, so
            // the tray controller must exist before anything requests either interface; both
            // interfaces then return that same controller object.
            SimpleIoc.Default.Register<ITrayController>(() => (Application.Current as App).TrayController);
            SimpleIoc.Default.Register<ITrayNotificationController>(() => (Application.Current as App).TrayController);

            SimpleIoc.Default.Register<IWindowsRole, WindowsRole>(true);
            SimpleIoc.Default.Register<IVersionChecker, VersionChecker>();
            SimpleIoc.Default.Register<ICertificateVerifier, FileCertificateVerifier>();
            SimpleIoc.Default.Register<IInstallerDownloader, InstallerDownloader>();

            SimpleIoc.Default.Register<IUpdateService, UpdateService>(true);
            SimpleIoc.Default.Register<IUpdateRunner, UpdateRunner>();

            SimpleIoc.Default.Register<IAuthLauncher, ExternalBrowserAuthLauncher>();
            SimpleIoc.Default.Register<ReAuthHandler>();
            SimpleIoc.Default.Register<LoginHandler>();
            // The listener is created at registration and is also served as IAuthenticationMonitor
            // through the factory below, so only one listener instance exists.
            SimpleIoc.Default.Register<ServiceOAuthListener>(true);
            SimpleIoc.Default.Register<IAuthenticationMonitor>(() => SimpleIoc.Default.GetInstance<ServiceOAuthListener>());

            SimpleIoc.Default.Register<IThemeListener, ThemeListener>(true);
            SimpleIoc.Default.Register<ITrayIconRetriever, IconRetriever>();

            // Both listeners are constructed here, during registration, rather than waiting for a
            // first request.
            SimpleIoc.Default.Register<UpdateNotificationsListener>(true);
            SimpleIoc.Default.Register<ServiceReconnectionListener>(true);

            SimpleIoc.Default.Register<UrlLauncher>();
            // An explicit factory replaces constructor injection for this validator; GetInstance
            // still caches whatever the factory returns first.
            SimpleIoc.Default.Register<IControllerServerValidator>(() => new ControllerServerValidator());

            SimpleIoc.Default.Register<ConnectionModel>();
            SimpleIoc.Default.Register<ITrayConnectionRunner, TrayConnectionRunner>();
        }

        private void RegisterTrayMenuBuilder()
        {
            SimpleIoc.Default.Register<MenuItemsTroubleshootBuilder>();
            SimpleIoc.Default.Register<MenuItemsMoreBuilder>();
            SimpleIoc.Default.Register<MenuItemsConnectionBuilder>();
            SimpleIoc.Default.Register<MenuItemsElevatedAccessBuilder>();
            SimpleIoc.Default.Register<MenuItemsResourcesBuilder>();
            SimpleIoc.Default.Register<MenutemsUpdateBuilder>();
            SimpleIoc.Default.Register<MenuItemsFooterBuilder>();
            // None of the builders is created at registration; the section builders and
            // TrayMenuBuilder are constructed only when first requested.
            SimpleIoc.Default.Register<TrayMenuBuilder>();
        }

        /// <summary>
        /// No view model is created at registration; each is constructed on its first request,
        /// after all the services above are already registered.
        /// </summary>
        private void RegisterViewModels()
        {
            SimpleIoc.Default.Register<TrayContextMenuViewModel>();
            SimpleIoc.Default.Register<TrayIconViewModel>();
            SimpleIoc.Default.Register<JoinNetworkViewModel>();
            SimpleIoc.Default.Register<TrayPopupShellViewModel>();
            SimpleIoc.Default.Register<UpdateRunnerViewModel>();
            SimpleIoc.Default.Register<UpdateNotificationViewModel>();
            SimpleIoc.Default.Register<UpdateAdminPrivilegesNotificationViewModel>();
            SimpleIoc.Default.Register<PreconnectionCheckNotificationBaseViewModel>();
            SimpleIoc.Default.Register<UnableToResolveNetworkNameNotificationViewModel>();

        }
        #endregion

        #region ViewModels

        /// <summary>
        /// Properties that go through ServiceLocator.Current return the container's cached
        /// instance, so every binding to one of them shares a single view model.
        /// </summary>
        public UpdateRunnerViewModel UpdateRunnerViewModel => ServiceLocator.Current.GetInstance<UpdateRunnerViewModel>();

        public TrayContextMenuViewModel TrayContextMenuViewModel => ServiceLocator.Current.GetInstance<TrayContextMenuViewModel>();

        public TrayIconViewModel TrayIconViewModel => ServiceLocator.Current.GetInstance<TrayIconViewModel>();

        /// <summary>
        /// GetInstanceWithoutCaching stores nothing in the container, and nothing here caches these
        /// types, so each property read builds a new view model with fresh state.
        /// </summary>
        public JoinNetworkViewModel JoinNetworkViewModel => SimpleIoc.Default.GetInstanceWithoutCaching<JoinNetworkViewModel>();

        public UpdateNotificationViewModel UpdateNotificationViewModel => SimpleIoc.Default.GetInstanceWithoutCaching<UpdateNotificationViewModel>();

        public UpdateAdminPrivilegesNotificationViewModel UpdateAdminPrivilegesNotificationViewModel => SimpleIoc.Default.GetInstanceWithoutCaching<UpdateAdminPrivilegesNotificationViewModel>();

        public PreconnectionCheckNotificationBaseViewModel PreconnectionCheckNotificationBaseViewModel => SimpleIoc.Default.GetInstanceWithoutCaching<PreconnectionCheckNotificationBaseViewModel>();

        public UnableToResolveNetworkNameNotificationViewModel UnableToResolveNetworkNameNotificationViewModel => SimpleIoc.Default.GetInstanceWithoutCaching<UnableToResolveNetworkNameNotificationViewModel>();

        /// <summary>
        /// The property name differs from its type name, so bindings must use TrayPopupShell.
        /// </summary>
        public TrayPopupShellViewModel TrayPopupShell => ServiceLocator.Current.GetInstance<TrayPopupShellViewModel>();

        #endregion

        public static void Cleanup()
        {
        }
    }
}
