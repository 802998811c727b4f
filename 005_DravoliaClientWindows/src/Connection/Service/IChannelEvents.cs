using System;
using Dravolia.Client.Windows.Connection.EventArguments;

namespace Dravolia.Client.Windows.Connection.Service
{
    /// <summary>
    /// Interface for channel events.
    /// Controls events that notify about changes in the communication channel.
    /// </summary>
    public interface IChannelEvents
    {
        /// <summary>
        /// Raised when the channel to the background service is opened, closed, or fails with a
        /// FaultReason.
        /// </summary>
        event EventHandler CommunicationChannelOpened;

        event EventHandler CommunicationChannelClosed;

        event EventHandler<ChannelConnectionFailedEventArgs> CommunicationChannelFailed;
    }
}
