using System;
using Dravolia.Client.Common.Data.Callback;
using Dravolia.Client.Common.PipeService.Contracts;
using Dravolia.Client.Windows.Connection.EventArguments;
using Dravolia.Client.Common.PreconnectionChecks;
using Dravolia.Client.Common.PipeService;

namespace Dravolia.Client.Windows.Connection.Service
{
    /// <summary>
    /// Interface for communication with the windows service.
    /// Transmits commands that control the connection.
    /// </summary>
    public interface IServiceCommunication
    {
        /// <summary>
        /// Occurs when the connection status has changed.
        /// </summary>
        event EventHandler<ConnectionStatusChangedEventArgs> ConnectionStatusChanged;

        /// <summary>
        /// Occurs when the webbrowser authentication has started.
        /// </summary>
        event EventHandler<OauthArgs> OAuthStarted;

        /// <summary>
        /// Occurs when the webbrowser authentication has finished.
        /// </summary>
        event EventHandler<OauthFinishedArgs> OAuthFinished;

        /// <summary>
        /// Occures when any notifications from service should be displayed to user.
        /// </summary>
        event EventHandler<NotifyEventArgs> Notified;

        /// <summary>
        /// Raised when the service sends new admin URL, user info or resources.
        /// </summary>
        event EventHandler<SDChangedEventArgs> SDChanged;

        /// <summary>
        /// Connects to the windows service by or creating the pipe client.
        /// </summary>
        void Connect(ConnectionConfig config);

        /// <summary>
        /// Synchronous; a failed check comes back as a FaultException carrying a
        /// PreconnectionFault, which callers catch.
        /// </summary>
        void RunPreconnectionChecks(PreconnectionConfig args);

        /// <summary>
        /// Disconnects from the windows service by closing pipeclient or pipehost.
        /// </summary>
        void Disconnect();

        /// <summary>
        /// Asks the service for its current status instead of waiting for ConnectionStatusChanged.
        /// </summary>
        ConnectionStatus GetConnectionStatus();
    }
}
