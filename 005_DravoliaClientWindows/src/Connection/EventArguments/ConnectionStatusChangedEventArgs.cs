using System;
using Dravolia.Client.Common.PipeService;

namespace Dravolia.Client.Windows.Connection.EventArguments
{
    /// <summary>
    /// Event arguments for when a connection status changed.
    /// </summary>
    public class ConnectionStatusChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionStatusChangedEventArgs"/> class.
        /// </summary>
        public ConnectionStatusChangedEventArgs(ConnectionStatus newStatus)
            => ConnectionStatus = newStatus;

        /// <summary>
        /// The new connection status.
        /// </summary>
        public ConnectionStatus ConnectionStatus { get; }
    }
}
