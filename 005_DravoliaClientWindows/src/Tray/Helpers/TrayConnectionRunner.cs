/*
 * Toggles the connection from the tray and keeps a shared ConnectionModel in sync.
 * UpdateConnectionAsync reads the manager's current state: Offline or Error leads to a connect,
 * Authenticating to a disconnect followed by a fresh connect, and any other state to a disconnect.
 * Connecting first marks the model as Authenticating, runs the preconnection checks and calls
 * Connect only when they pass. Failed checks return the model to Offline, and an
 * OauthListenerException sets an error and opens the join-network window. Separately, manager
 * state changes and error-status changes each push the latest state into the model.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Windows.Connection;
using Dravolia.Client.Windows.Connection.PreconnectionChecks;
using Dravolia.Client.Windows.Extensions;
using Dravolia.Client.Windows.Onboarding;
using Dravolia.Client.Windows.Services;
using Dravolia.Client.Windows.Services.Auth;
using Dravolia.Client.Windows.Tray;
using Resources = Dravolia.Client.Windows.Properties.Resources;

namespace Dravolia.Client.Windows.Tray.Helpers
{
    public class TrayConnectionRunner : ITrayConnectionRunner
    {
        private readonly IConnectionManager connectionManager;
        private readonly IClientPreconnectionChecksRunner preconnectionChecksRunner;
        private readonly ErrorService errorService;
        public ConnectionModel ConnectionModel { get; }

        public TrayConnectionRunner(IConnectionManager connectionManager, 
            IClientPreconnectionChecksRunner preconnectionChecksRunner, 
            ErrorService errorService,
            ConnectionModel connectionModel)
        {
            this.connectionManager = connectionManager;
            this.preconnectionChecksRunner = preconnectionChecksRunner;
            this.errorService = errorService;
            ConnectionModel = connectionModel;

            connectionManager.StateChanged += OnStateChanged;
            errorService.ErrorStatusChanged += OnErrorStatusChanged;
        }

        public async Task UpdateConnectionAsync()
        {
            Log.Debug($"TrayConnectionRunner.UpdateConnectionAsync");
            await UpdateConnection();
        }

        private async Task UpdateConnection()
        {
            if (connectionManager.State == VisualConnectivityStatus.Offline || connectionManager.State == VisualConnectivityStatus.Error)
            {
                await ConnectAsync();
            }
            else if (connectionManager.State == VisualConnectivityStatus.Authenticating)
            {
                // A connect that is still authenticating is torn down first, so the new connect
                // starts from a disconnected manager.
                await DisconnectAsync();
                await ConnectAsync();
            }
            else // Connected
            {
                await DisconnectAsync();
            }
        }

        private async Task ConnectAsync()
        {
            // Shows Authenticating right away so the UI reflects progress while the checks run; an
            // already active error in ErrorService still turns the shown status into Error.
            this.ConnectionModel.UpdateFromState(VisualConnectivityStatus.Authenticating, errorService);

            if ((await preconnectionChecksRunner.Start()).IsPassed)
            {
                try
                {
                    // Connect is called synchronously on the current thread; later progress
                    // reaches the model through the StateChanged subscription.
                    connectionManager.Connect();
                }
                catch (OauthListenerException)
                {
                    // The error is set before the model update so UpdateFromState sees
                    // IsErrorStatus and copies the sign-in error message.
                    errorService.SetErrorStatus(true, Resources.JoinNetwork_SignInWindowError);
                    this.ConnectionModel.UpdateFromState(VisualConnectivityStatus.Error, errorService);
                    Application.Current.ShowWindow<JoinNetworkWindow>();
                }
            }
            else
            {
                this.ConnectionModel.UpdateFromState(VisualConnectivityStatus.Offline, errorService);
            }
        }

        private async Task DisconnectAsync()
        {
            // Disconnect runs on a thread-pool thread so the calling UI thread is not blocked
            // while it completes.
            await Task.Run(() => { connectionManager.Disconnect(); });
        }

        private void OnStateChanged(VisualConnectivityStatus state)
        {
            this.ConnectionModel.UpdateFromState(state, errorService);
        }

        private void OnErrorStatusChanged(ErrorServiceEventArgs errorServiceEventArgs)
        {
            // Error events carry no connection state, so the manager's current state is re-read
            // and the model recomputed with the new error status.
            this.ConnectionModel.UpdateFromState(connectionManager.State, errorService);
        }
    }
}
