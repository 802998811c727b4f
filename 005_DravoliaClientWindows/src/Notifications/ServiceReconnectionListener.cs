using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight.Ioc;
using Dravolia.Client.Windows.Connection.EventArguments;
using Dravolia.Client.Windows.Connection.Service;
using Dravolia.Client.Windows.Connection.Service.Data;
using Dravolia.Client.Windows.Notifications.TrayBalloons;

namespace Dravolia.Client.Windows.Notifications
{
    /// <summary>
    /// Tells the user when the channel to the background service cannot be restored, and tries
    /// again when the user asks for it.
    /// </summary>
    public class ServiceReconnectionListener
    {
        private readonly ServiceCommunication serviceCommunication;

        public ServiceReconnectionListener(ServiceCommunication serviceCommunication)
        {
            this.serviceCommunication = serviceCommunication;
            serviceCommunication.CommunicationChannelFailed += OnCommunicationChannelFailed;
        }

        private void OnCommunicationChannelFailed(object sender, ChannelConnectionFailedEventArgs e)
        {
            // Resolved on the raising thread, before the hop to the dispatcher.
            var notificationController = SimpleIoc.Default.GetInstance<ITrayNotificationController>();
            // Notification controls are WPF elements, so they are built and shown on the UI
            // thread; Invoke blocks the raising thread until this finishes.
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Only AnotherClientConnected gets its own balloon; every other fault reason shows
                // the service unavailable one.
                CustomNotificationBase notification = e.FaultReason == FaultReason.AnotherClientConnected
                    ? new AnotherUserIsConnectedNotification()
                    : new ServiceUnavailableNotification();
                notification.Closed += (s, isAccepted) =>
                {
                    // Only an explicit accept retries. The retry runs on the thread pool so the
                    // Closed handler returns at once.
                    if (isAccepted == true)
                        Task.Run(() => serviceCommunication.TryReconnectServiceComunication());
                };
                notificationController.ShowNotification(notification);
            });
        }
    }
}
