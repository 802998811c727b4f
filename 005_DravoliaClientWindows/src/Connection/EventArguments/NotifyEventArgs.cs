using System;
using Dravolia.Client.Common.Data;

namespace Dravolia.Client.Windows.Connection.EventArguments
{
    /// <summary>
    /// Event arguments for showing a notification to the user.
    /// </summary>
    public class NotifyEventArgs : EventArgs
    {
        /// <summary>
        /// Optional carries an extra value for the notification; its meaning depends on
        /// NotificationType.
        /// </summary>
        public NotifyEventArgs(NotificationType notificationType, ulong optional)
        {
            NotificationType = notificationType;
            Optional = optional;
        }

        public NotificationType NotificationType { get; }

        public ulong Optional { get; }
    }
}
