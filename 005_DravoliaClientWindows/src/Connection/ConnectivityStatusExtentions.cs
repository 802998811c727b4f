/*
 * Maps the service's ConnectionStatus onto the VisualConnectivityStatus that the UI shows.
 */
using Dravolia.Client.Common.PipeService;

namespace Dravolia.Client.Windows.Connection
{
    public static class ConnectivityStatusExtentions
    {

        public static VisualConnectivityStatus ToVisualConnectivityStatus(this ConnectionStatus state)
        {
            // Starts at Offline, so any status not listed below also shows as Offline. Idle is
            // mapped to Offline explicitly as well.
            VisualConnectivityStatus connectivityStatus = VisualConnectivityStatus.Offline;
            switch (state)
            {
                case ConnectionStatus.Idle:
                    connectivityStatus = VisualConnectivityStatus.Offline;
                    break;
                case ConnectionStatus.Authenticating:
                    connectivityStatus = VisualConnectivityStatus.Authenticating;
                    break;
                // Only Connected counts as Online. Authenticating keeps its own visual state and
                // is never shown as Online.
                case ConnectionStatus.Connected:
                    connectivityStatus = VisualConnectivityStatus.Online;
                    break;
                case ConnectionStatus.Error:
                    connectivityStatus = VisualConnectivityStatus.Error;
                    break;
            }

            return connectivityStatus;
        }
    }
}
