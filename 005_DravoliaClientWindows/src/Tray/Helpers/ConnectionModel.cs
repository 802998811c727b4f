/*
 * Observable connection snapshot for bindings. UpdateFromState takes a state, sets IsOn only for
 * Online, then lets an active error from ErrorService override the shown status with Error and
 * copy the error message.
 */
using GalaSoft.MvvmLight;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Windows.Connection;
using Dravolia.Client.Windows.Services;

namespace Dravolia.Client.Windows.Tray.Helpers
{
    public class ConnectionModel : ObservableObject
    {
        private VisualConnectivityStatus connectionStatus;
        private bool isOn;
        private string errorMessage;

        public VisualConnectivityStatus ConnectionStatus
        {
            get => connectionStatus;
            private set => Set(() => ConnectionStatus, ref connectionStatus, value);
        }

        public bool IsOn
        {
            get => isOn;
            private set => Set(() => IsOn, ref isOn, value);
        }

        public string ErrorMessage
        {
            get => errorMessage;
            private set => Set(() => ErrorMessage, ref errorMessage, value);
        }

        public void UpdateFromState(VisualConnectivityStatus state, ErrorService errorService)
        {
            ConnectionStatus = state;
            // IsOn is computed before the error override, so Online with an active error shows
            // status Error while IsOn stays true.
            IsOn = ConnectionStatus == VisualConnectivityStatus.Online;

            if (errorService.IsErrorStatus)
            {
                ConnectionStatus = VisualConnectivityStatus.Error;
                // ErrorMessage is written only while an error is active; otherwise it keeps its
                // previous value.
                ErrorMessage = errorService.Message;
            }

            Log.Debug($"{nameof(ConnectionModel)}.{nameof(UpdateFromState)} newState = {ConnectionStatus}");
        }
    }
}
