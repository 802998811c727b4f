/*
 * View model for an update notification. StartUpdate runs the update runner's UpdateAppCommand and
 * then closes the notification; Cancel only closes it. Each command is created on first access and
 * reused afterwards.
 */
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using Dravolia.Client.Windows.Update.ViewModels;

namespace Dravolia.Client.Windows.Notifications.TrayBalloons.Update
{
    public class UpdateNotificationViewModel
    {
        private readonly ITrayNotificationController notificationController;
        private readonly UpdateRunnerViewModel updateRunnerViewModel;

        private ICommand startUpdateCommand;
        public ICommand StartUpdateCommand => startUpdateCommand ??= new RelayCommand(StartUpdate);

        private ICommand cancelCommand;
        public ICommand CancelCommand => cancelCommand ??= new RelayCommand(Cancel);

        public UpdateNotificationViewModel(ITrayNotificationController notificationController,
            UpdateRunnerViewModel updateRunnerViewModel)
        {
            this.notificationController = notificationController;
            this.updateRunnerViewModel = updateRunnerViewModel;
        }

        private void StartUpdate()
        {
            // The notification closes as soon as Execute returns, whether or not the command
            // actually started an update.
            updateRunnerViewModel.UpdateAppCommand.Execute(null);
            notificationController.CloseNotification();
        }

        private void Cancel() => notificationController.CloseNotification();
    }
}
