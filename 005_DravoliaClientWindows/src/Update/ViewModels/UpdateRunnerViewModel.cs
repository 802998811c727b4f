/*
 * Exposes the update action and the progress of a user-started update to the view. The command
 * sets Updating and awaits the runner. It then chooses RetryUpdate or ReadyToUpdate from the
 * LastUpdateFailed setting the runner leaves behind. UpdateAction is re-read from the service
 * whenever it raises UpdateActionChanged.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Windows.Input;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Windows.Update.Models;

namespace Dravolia.Client.Windows.Update.ViewModels
{
    public class UpdateRunnerViewModel : ViewModelBase
    {
        private readonly IUpdateService updateService;
        private readonly IUpdateRunner updateRunner;
        private UpdateState state;

        public UpdateRunnerViewModel(IUpdateService updateService, IUpdateRunner updateRunner)
        {
            this.updateService = updateService;
            updateService.UpdateActionChanged += OnUpdateChanged;
            this.updateRunner = updateRunner;
        }

        private void OnUpdateChanged(object sender, UpdateActionEventArgs e)
        {
            RaisePropertyChanged(nameof(UpdateAction));
        }
        
        public UpdateAction UpdateAction => this.updateService.UpdateAction;

        /// <summary>
        /// Progress state
        /// </summary>
        public UpdateState State
        {
            get => state;
            private set
            {
                // The dependent flags are raised on every set, even when Set leaves the value
                // unchanged.
                Set(() => State, ref state, value);
                RaisePropertyChanged(nameof(UpdateIsRunning));
                RaisePropertyChanged(nameof(UpdateFailed));
            }
        }

        /// <summary>
        /// Update in progress
        /// </summary>
        public bool UpdateIsRunning => State == UpdateState.Updating;

        /// <summary>
        /// Update failed or cancelled, retry required
        /// </summary>
        public bool UpdateFailed => State == UpdateState.RetryUpdate;

        private ICommand updateAppCommand;

        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public ICommand UpdateAppCommand => updateAppCommand ?? (updateAppCommand = new RelayCommand(StartUpdateHandle));

        private async void StartUpdateHandle()
        {
            Log.Debug("Click Start Update");
            // Ignores clicks while an update is running, so the runner is not started twice.
            if (State != UpdateState.Updating)
            {
                State = UpdateState.Updating;
                await updateRunner.StartUpdate();

                // Reads the saved flag rather than a return value; the non-admin stop leaves that
                // flag at its earlier value.
                State = UserSettings.Default.UpdateSettings.LastUpdateFailed ? UpdateState.RetryUpdate : UpdateState.ReadyToUpdate;
            }
        }
    }
}
