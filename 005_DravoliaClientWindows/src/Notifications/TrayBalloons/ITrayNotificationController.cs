/*
 * Shows a tray notification, either constructed from its type or supplied ready-made, and closes
 * one.
 */
namespace Dravolia.Client.Windows.Notifications.TrayBalloons
{
    public interface ITrayNotificationController
    {
        void ShowNotification<T>() where T : CustomNotificationBase, new();
        void ShowNotification<T>(T notification) where T : CustomNotificationBase;
        void CloseNotification();
    }
}
