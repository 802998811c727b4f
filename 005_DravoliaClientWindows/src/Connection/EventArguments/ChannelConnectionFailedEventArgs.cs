using System;
using Dravolia.Client.Windows.Connection.Service.Data;

namespace Dravolia.Client.Windows.Connection.EventArguments
{
    /// <summary>
    /// Event arguments for when a channel connection failed.
    /// </summary>
    public class ChannelConnectionFailedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelConnectionFailedEventArgs"/> class.
        /// </summary>
        public ChannelConnectionFailedEventArgs(FaultReason faultReason)
            => FaultReason = faultReason;

        /// <summary>
        /// What the fault reason was.
        /// </summary>
        public FaultReason FaultReason { get; set; }
    }
}
