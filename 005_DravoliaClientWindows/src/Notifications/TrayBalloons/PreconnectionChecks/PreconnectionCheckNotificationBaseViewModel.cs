/*
 * Base view model for tray notifications about a failed pre-connection check. Its Connect and
 * Cancel commands are created on first access. Connect closes the notification, lets the checks
 * runner continue, and connects only if the continued checks pass; Cancel only closes the
 * notification. Services are resolved from SimpleIoc on each click.
 */
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Windows.Connection;
using Dravolia.Client.Windows.Connection.PreconnectionChecks;

namespace Dravolia.Client.Windows.Notifications.TrayBalloons.PreconnectionChecks
{
    public class PreconnectionCheckNotificationBaseViewModel
    {
        private ICommand connectCommand;
        public ICommand ConnectCommand => connectCommand ??= new RelayCommand(OnConnect);

        private ICommand cancelCommand;
        public ICommand CancelCommand => cancelCommand ??= new RelayCommand(Cancel);

        /// <summary>
        /// This is async void so that it matches the Action that RelayCommand takes. The
        /// notification is closed before the await, so it is already gone whatever the continued
        /// checks return.
        /// </summary>
        private async void OnConnect()
        {
            Log.Debug("User bypasses pre-connection check error");
            var notificationController = SimpleIoc.Default.GetInstance<ITrayNotificationController>();
            var connectionManager = SimpleIoc.Default.GetInstance<IConnectionManager>();
            var preconnectionChecksRunner = SimpleIoc.Default.GetInstance<IClientPreconnectionChecksRunner>();

            notificationController.CloseNotification();

            var result = await preconnectionChecksRunner.Continue();

            // A failed continuation leaves the client disconnected and shows nothing further from
            // here.
            if (result.IsPassed)
            {
                connectionManager.Connect();
            }
        }

        private void Cancel()
        {
            Log.Debug("User clicks cancel in pre-connection check error");
            var notificationController = SimpleIoc.Default.GetInstance<ITrayNotificationController>();
            notificationController.CloseNotification();
        }
    }
}
