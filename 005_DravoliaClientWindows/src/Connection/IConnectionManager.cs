using System;
using Dravolia.Client.Common.Data.Callback;

namespace Dravolia.Client.Windows.Connection
{
    /// <summary>
    /// Connection state as the tray shows it, apart from the service's own ConnectionStatus.
    /// </summary>
    public enum VisualConnectivityStatus
    {
        Offline,
        Authenticating,
        Online,
        Error
    }

    public interface IConnectionManager
    {
        /// <summary>
        /// Subscribers get the new state as the argument.
        /// </summary>
        event Action<VisualConnectivityStatus> StateChanged;

        void Connect();

        void Disconnect();

        /// <summary>
        /// Called when the network settings change.
        /// </summary>
        void NetworkChange();

        VisualConnectivityStatus State { get; }

        bool IsRunning { get; }

        /// <summary>
        /// Occurs when the webbrowser authentication has started.
        /// </summary>
        event Action<OauthArgs> OAuthStarted;

        /// <summary>
        /// Occurs when the webbrowser authentication has finished.
        /// </summary>
        event Action<OauthFinishedArgs> OAuthFinished;
    }
}
