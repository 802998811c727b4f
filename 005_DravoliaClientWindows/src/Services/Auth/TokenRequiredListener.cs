/*
 * Answers the connection manager's token requests by running a browser sign-in and writing the
 * outcome back into the request's event args. Each request blocks the raising thread until the
 * handler finishes, using a fresh CancellationTokenSource that a later request, or a switch of the
 * connection state to Off or Error, cancels. Re-authentication goes through ReAuthHandler, which
 * is kept for elevated-access launches; any other type goes through LoginHandler.
 */
namespace Dravolia.Client.Windows.Services.Auth
{
    using System;
    using System.Threading;
    using Dravolia.Client.Common.Data;
    using Dravolia.Client.Common.Data.Callback;
    using Dravolia.Client.Common.Extensions;
    using Dravolia.Client.Common.Infrastructure.Logs;
    using Dravolia.Client.Windows.Connection;
    using Dravolia.Client.Windows.Models;
    using GalaSoft.MvvmLight.Ioc;

    public class TokenRequiredListener : IAuthenticationMonitor
    {
        private readonly IConnectionManager connectionManager;
        /// <summary>
        /// Only set on the reauth path and kept afterwards, so LaunchElevatedAccessAuthentication
        /// does nothing until a reauth request has run.
        /// </summary>
        private ReAuthHandler authHandler;
        private CancellationTokenSource tokenSource;

        public TokenRequiredListener(IConnectionManager connectionManager)
        {
            this.connectionManager = connectionManager;
            
            connectionManager.TokenRequired += this.OnTokenRequired;
            connectionManager.StateChanged += this.OnStateChanged;
        }

        public bool AuthInProgress { get; private set; }
        public event EventHandler<OauthEventArgs> BrowserAuthenticationStarted;
        public event EventHandler<OauthEventArgs> BrowserAuthenticationFinished;

        private void OnTokenRequired(TokenRequiredEventArgs args)
        {
            // A request that arrives while another is pending cancels the older one first, so only
            // the newest attempt keeps waiting.
            if (tokenSource != null)
            {
                CancelActiveHandler();
            }

            tokenSource = new CancellationTokenSource();

            TokenResponseModel tokenResponse = null;            
            BrowserAuthenticationStarted?.InvokeAsync(this, new OauthEventArgs(args.OauthType));
            AuthInProgress = true;

            try
            {
                if (args.OauthType == OauthType.Reauth)
                {
                    authHandler = SimpleIoc.Default.GetInstanceWithoutCaching<ReAuthHandler>();
                    // Blocks synchronously on the async call because the result has to be in args
                    // before this handler returns.
                    tokenResponse = authHandler.Authenticate(args.AuthUrl.ToString(), tokenSource.Token).GetAwaiter().GetResult();
                }
                else
                {
                    LoginHandler loginHandler = SimpleIoc.Default.GetInstanceWithoutCaching<LoginHandler>();
                    loginHandler.ShouldWaitBeforeLaunch = true;
                    tokenResponse = loginHandler.AuthenticateAsync(args.AuthUrl.ToString(), tokenSource.Token).GetAwaiter().GetResult();
                    BrowserAuthenticationFinished?.InvokeAsync(this, new OauthEventArgs(args.OauthType));
                }
            }
            catch (OperationCanceledException)
            {
                Log.Info("OnTokenRequired authorization was canceled");
            }
            catch (Exception ex)
            {
                Log.Error(ex, "OnTokenRequired authorization failed");
            }

            AuthInProgress = false;

            // On cancellation or failure, tokenResponse stays null, so both Response and Error are
            // sent as null.
            TokenResponseData result = new TokenResponseData()
            {
                Response = tokenResponse?.ToJsonString(),
                Error = tokenResponse?.Error
            };
            
            args.TokenResponseData = result;

            tokenSource = null;
        }

        public void LaunchElevatedAccessAuthentication()
        {
            authHandler?.LaunchElevatedAccessAuthentication();
        }

        private void OnStateChanged(VisualConnectivityStatus state)
        {
            // Losing the connection abandons any pending sign-in by cancelling the token passed to
            // the running handler.
            if (state == VisualConnectivityStatus.Off || state == VisualConnectivityStatus.Error)
            {
                CancelActiveHandler();
            }
        }

        private void CancelActiveHandler()
        {
            tokenSource?.Cancel();
            tokenSource?.Dispose();
            tokenSource = null;
        }
    }
}
