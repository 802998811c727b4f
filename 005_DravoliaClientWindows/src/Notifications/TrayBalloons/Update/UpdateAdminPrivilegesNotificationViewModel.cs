/*
 * View model for the notification about admin privileges for updates. OpenSupport opens the
 * support URL with "notification" as its argument and then closes the notification; Cancel only
 * closes it. Each command is created on first access and reused afterwards.
 */
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using Dravolia.Client.Common.Infrastructure.UriLauncher;

namespace Dravolia.Client.Windows.Notifications.TrayBalloons.Update
{
    public class UpdateAdminPrivilegesNotificationViewModel
    {
        private readonly ITrayNotificationController notificationController;
        private readonly UrlLauncher urlLauncher;

        private ICommand openSupportCommand;
        public ICommand OpenSupportBCommand => openSupportCommand ??= new RelayCommand(OpenSupport);

        private ICommand cancelCommand;
        public ICommand CancelCommand => cancelCommand ??= new RelayCommand(Cancel);

        /// <summary>
        /// Dependencies arrive through the constructor, unlike the pre-connection base view model,
        /// which resolves them from SimpleIoc on each click.
        /// </summary>
        public UpdateAdminPrivilegesNotificationViewModel(ITrayNotificationController notificationController,
            UrlLauncher urlLauncher)
        {
            this.notificationController = notificationController;
            this.urlLauncher = urlLauncher;
        }

        private void OpenSupport()
        {
            // The URL is launched before the notification closes.
            urlLauncher.LaunchSupportUrl("notification");
            notificationController.CloseNotification();
        }

        private void Cancel() => notificationController.CloseNotification();
    }
}
