/*
 * Server side of the magic-link pipe, called by a second launch of the app through
 * MagicLinkExecutor. Unless the connection manager is running, it resets the app's settings, saves
 * the network name if it is valid, and shows the join-network window on the UI thread.
 */
using System.Windows;
using GalaSoft.MvvmLight.Ioc;
using Dravolia.Client.Common.ControllerNetwork.Validators;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Windows.Connection;
using Dravolia.Client.Windows.Extensions;
using Dravolia.Client.Windows.Infrastructure;
using Dravolia.Client.Windows.Onboarding;

namespace Dravolia.Client.Windows.Communication
{
    public class MagicLinkServiceContract : IMagicLinkServiceContract
    {
        public void ChangeSettings(MagicLinkSettings settings)
        {
            Log.Info("got magic link operation: " + $"Tenant={settings.NetworkName}");

            var connectionManager = SimpleIoc.Default.GetInstance<IConnectionManager>();
            // While connected, the settings are left untouched and the caller gets no error back.
            if (connectionManager.IsRunning)
            {
                Log.Warning("Magic link network is not applied. ConnectionManager is running.");
                return;
            }

            AppInfo.ResetApp();
            UserSettings.Default.SaveValidNetwork(settings.NetworkName);

            // Dispatcher.Invoke runs window creation on the application's UI thread, as WPF
            // requires, and blocks this call until that work is done.
            Application.Current.Dispatcher.Invoke(() => Application.Current.ShowWindow<JoinNetworkWindow>());
        }
    }
}
