using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Dravolia.Client.Common.ControllerNetwork;
using Dravolia.Client.Common.ControllerNetwork.Validators;
using Dravolia.Client.Common.Data;
using Dravolia.Client.Common.Data.Callback;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Common.Infrastructure.UriLauncher;
using Dravolia.Client.Windows.Connection;
using Dravolia.Client.Windows.Tray.Helpers;
using Dravolia.Client.Windows.ViewModel;
using Resources = Dravolia.Client.Windows.Properties.Resources;

namespace Dravolia.Client.Windows.Onboarding
{
    /// <summary>
    /// Backs the join network window: checks the network name and its controller, saves the
    /// network and connects. The window stays open until the connection is online, so a failed
    /// sign-in shows its error here.
    /// </summary>
    public class JoinNetworkViewModel : CommonViewModel
    {
        private readonly ITrayConnectionRunner connectionRunner;
        private readonly IControllerServerValidator serverValidator;
        private readonly UrlLauncher urlLauncher;
        /// <summary>
        /// Starts from the saved tenant, so the window shows the last network joined.
        /// </summary>
        private string networkName = UserSettings.Default.Tenant;
        private string errorMessage;
        private ICommand joinNetworkCommand;
        private ICommand contactSupportCommand;

        public JoinNetworkViewModel(ITrayConnectionRunner connectionRunner, IControllerServerValidator serverValidator, UrlLauncher urlLauncher)
        {
            this.connectionRunner = connectionRunner;
            this.serverValidator = serverValidator;
            this.urlLauncher = urlLauncher;

            // Sign-in errors and the online state come from the connection, not from
            // JoinNetworkAsync, so the window listens for them.
            ConnectionManager.OAuthFinished += OnOAuthFinished;
            ConnectionManager.StateChanged += OnStateChanged;
            // A magic link saves its network while this window may already be open.
            UserSettings.Default.PropertyChanged += OnSettingChanged;
        }

        /// <summary>
        /// A name alone joins that network on the current controller; a name followed by a
        /// controller host, as in "name.host", joins it on that controller.
        /// </summary>
        public string NetworkName
        {
            get => networkName;
            set => Set(ref networkName, value);
        }

        public string ErrorMessage
        {
            get => errorMessage;
            private set => Set(ref errorMessage, value);
        }

        /// <summary>
        /// Created on first read and reused afterwards.
        /// </summary>
        public ICommand JoinNetworkCommand => joinNetworkCommand ??= new RelayCommand(async () => await JoinNetworkAsync());

        public ICommand ContactSupportCommand => contactSupportCommand ??= new RelayCommand(() => urlLauncher.LaunchSupportUrl("join-network"));

        public async Task JoinNetworkAsync()
        {
            Log.Debug("User clicks join network");
            // Clears the last error so it doesn't stay on screen while validating.
            ErrorMessage = null;

            // Null text counts as empty, and surrounding spaces are dropped.
            var name = NetworkName?.Trim() ?? string.Empty;
            // For example, "acme" keeps the saved controller URL, while "acme.host" goes to
            // NetworkParser for both name and controller.
            var network = name.Contains(".")
                ? NetworkParser.Parse(name)
                : new NetworkControllerModel(UserSettings.Default.ControllerUrl, name);
            // A null parse, an invalid name or a non-Ok controller answer all show one error. The
            // server call runs only when the local checks pass.
            if (network == null || !new TenantValidator().IsValid(network.NetworkName) ||
                (await serverValidator.ValidateAsync(network)).Status != ValidationStatus.Ok)
            {
                ErrorMessage = Resources.JoinNetwork_NetworkNameError;
                return;
            }

            // Saved before connecting, so onboarding counts as completed even if the connection
            // fails afterwards.
            UserSettings.Default.Tenant = network.NetworkName;
            UserSettings.Default.ControllerUrl = network.ControllerUrl;
            UserSettings.Default.IsOnboardingCompleted = true;
            UserSettings.Default.Save();

            // The window is not closed here; OnStateChanged closes it once the state is Online.
            await connectionRunner.UpdateConnectionAsync();
        }

        private void OnOAuthFinished(OauthFinishedArgs args)
        {
            // Only errors from an Authorize flow are shown; other OAuth types are ignored.
            if (args.OauthType == OauthType.Authorize && args.HasError)
            {
                ErrorMessage = Resources.JoinNetwork_SignInError;
            }
        }

        private void OnSettingChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only tenant changes are mirrored; other settings are ignored.
            if (e.PropertyName == nameof(UserSettings.Tenant))
            {
                NetworkName = UserSettings.Default.Tenant;
            }
        }

        private void OnStateChanged(VisualConnectivityStatus state)
        {
            if (state == VisualConnectivityStatus.Online)
            {
                // Closing is marshalled to the UI thread. Nothing closes unless the main window is
                // the join window.
                Application.Current.Dispatcher.Invoke(() => (Application.Current.MainWindow as JoinNetworkWindow)?.Close());
            }
        }
    }
}
