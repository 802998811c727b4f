using Dravolia.Client.Common.Data;

namespace Dravolia.Client.Common.PipeService
{
    public static class ConnectionStateExtensions
    {
        /// <summary>
        /// Both Uninitialized and Offline map to Offline, and any unlisted state also falls back to
        /// Offline.
        /// </summary>
        public static ConnectionStatus ToConnectionStatus(this SdwanState state)
        {
            var connectionStatus = ConnectionStatus.Offline;

            switch (state)
            {
                case SdwanState.Uninitialized:
                case SdwanState.Offline:
                    connectionStatus = ConnectionStatus.Offline;
                    break;
                case SdwanState.Authenticating:
                    connectionStatus = ConnectionStatus.Authenticating;
                    break;
                case SdwanState.Online:
                    connectionStatus = ConnectionStatus.Online;
                    break;
                case SdwanState.Error:
                    connectionStatus = ConnectionStatus.Error;
                    break;
                default:
                    break;
            }

            return connectionStatus;
        }
    }
}
