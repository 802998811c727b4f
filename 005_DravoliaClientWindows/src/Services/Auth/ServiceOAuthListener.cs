/*
 * Reacts to OAuth start and finish events from the connection manager. It republishes them as
 * BrowserAuthentication events and tracks whether an authentication is in progress. For
 * re-authorization it hands the URL to a ReAuthHandler, and for any other type to a LoginHandler.
 * The ReAuthHandler from the last re-authorization is kept so that
 * LaunchElevatedAccessAuthentication can reopen its URL later. AuthInProgress is set on start and
 * cleared on finish or when the connection state becomes Online or Error.
 */
using System;
using GalaSoft.MvvmLight.Ioc;
using Dravolia.Client.Common.Data;
using Dravolia.Client.Common.Data.Callback;
using Dravolia.Client.Common.Extensions;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Windows.Connection;
using OauthArgs = Dravolia.Client.Common.Data.Callback.OauthArgs;

namespace Dravolia.Client.Windows.Services.Auth
{
    public class OauthEventArgs : EventArgs
    {
        public OauthEventArgs(OauthType oauthType)
        {
            this.OauthType = oauthType;
        }
        public OauthType OauthType { get; set; }
    }
    public class ServiceOAuthListener : IAuthenticationMonitor
    {
        private IConnectionManager connectionManager;
        public bool AuthInProgress { get; private set; }

        public event EventHandler<OauthEventArgs> BrowserAuthenticationStarted;
        public event EventHandler<OauthEventArgs> BrowserAuthenticationFinished;
        private ReAuthHandler authHandler;

        public ServiceOAuthListener(IConnectionManager connectionManager)
        {
            this.connectionManager = connectionManager;
            connectionManager.OAuthStarted += OnOAuthStarted;
            connectionManager.OAuthFinished += OnOAuthFinished;
            connectionManager.StateChanged += OnStateChanged;
        }

        private void OnOAuthFinished(OauthFinishedArgs args)
        {
            BrowserAuthenticationFinished?.InvokeAsync(this, new OauthEventArgs(args.OauthType));
            if (args.OauthType == OauthType.Authorize)
            {
                if (args.HasError)
                {
                    // Only a failed Authorize triggers the LoginHandler reset; an error on any
                    // other type just ends the in-progress state below.
                    SimpleIoc.Default.GetInstanceWithoutCaching<LoginHandler>().HandleError(args.ErrorMessage);
                }
            }

            AuthInProgress = false;
        }

        private void OnOAuthStarted(OauthArgs args)
        {
            BrowserAuthenticationStarted?.InvokeAsync(this, new OauthEventArgs(args.OauthType));
            AuthInProgress = true;
            try
            {
                if (args.OauthType == OauthType.ReAuthorize)
                {
                    // The handler is stored so that a later LaunchElevatedAccessAuthentication
                    // call reaches the same URL.
                    this.authHandler = SimpleIoc.Default.GetInstanceWithoutCaching<ReAuthHandler>();
                    this.authHandler.Authenticate(args.Url.ToString());
                }
                else
                {
                    var loginHandler = SimpleIoc.Default.GetInstanceWithoutCaching<LoginHandler>();
                    // The flag is set on every call, so this launch pauses two seconds before
                    // opening the URL.
                    loginHandler.ShouldWaitBeforeLaunch = true;
                    loginHandler.Authenticate(args.Url.ToString());
                }
            }
            catch (OperationCanceledException)
            {
                Log.Info("OnOAuthStarted authorization was canceled");
            }
        }

        public void LaunchElevatedAccessAuthentication()
        {
            // Does nothing until a ReAuthorize flow has started.
            this.authHandler?.LaunchElevatedAccessAuthentication();
        }

        private void OnStateChanged(VisualConnectivityStatus state)
        {
            // Clears the flag even when no OAuthFinished arrives, for example when the connection
            // goes online or fails.
            if (state == VisualConnectivityStatus.Online || state == VisualConnectivityStatus.Error)
            {
                AuthInProgress = false;
            }
        }
    }
}
