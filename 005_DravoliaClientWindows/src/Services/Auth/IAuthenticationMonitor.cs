using System;
using Dravolia.Client.Common.Data.Callback;

namespace Dravolia.Client.Windows.Services.Auth
{
    /// <summary>
    /// AuthInProgress should be true between the Started and Finished events.
    /// </summary>
    public interface IAuthenticationMonitor
    {
        /// <summary>
        /// Gets a value indicating whether [authentication in progress].
        /// </summary>
        bool AuthInProgress { get; }

        /// <summary>
        /// Occurs when the web browser authentication has started.
        /// </summary>
        event EventHandler<OauthEventArgs> BrowserAuthenticationStarted;

        /// <summary>
        /// Occurs when the web browser authentication has finished.
        /// </summary>
        event EventHandler<OauthEventArgs> BrowserAuthenticationFinished;

    }
}
