/*
 * Converts the service's SdwanState values into ConnectionStatus values with a single switch-based
 * extension method.
 */
using Dravolia.Client.Common.Data;

namespace Dravolia.Client.Common.PipeService
{
    public static class ConnectionStateExtensions
    {
        /// <summary>
        /// Both Idle and Connecting map to Idle, and any unlisted state also falls back to Idle.
        /// </summary>
        public static ConnectionStatus ToConnectionStatus(this SdwanState state)
        {
            // Idle is preset so the default branch needs no assignment. Ready maps to Connected,
            // while Authenticating and Error keep their names.
            var connectionStatus = ConnectionStatus.Idle;

            switch (state)
            {
                case SdwanState.Idle:
                case SdwanState.Connecting:
                    connectionStatus = ConnectionStatus.Idle;
                    break;
                case SdwanState.Authenticating:
                    connectionStatus = ConnectionStatus.Authenticating;
                    break;
                case SdwanState.Ready:
                    connectionStatus = ConnectionStatus.Connected;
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
