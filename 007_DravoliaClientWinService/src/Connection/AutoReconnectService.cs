/*
 * Re-establishes the controller connection when new networks appear. StartAsync creates a
 * NetworkDiscoveryManager, subscribes OnAppeared to it and initialises it on a pool thread; Stop
 * unsubscribes and disposes it. OnAppeared ignores empty network lists and controller URLs that
 * ControllerUrlValidator rejects, then hands ReconnectAction to a CircuitExecutor built with 4 and
 * the 3-second interval. ReconnectAction runs under a lock and reconnects only when there is no
 * internet connectivity or the shared ConnectionManager is not running. It reports IsRunning as
 * its result.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dravolia.Client.Common.ControllerNetwork.Validators;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Common.Networking;
using Dravolia.Client.Common.Retry;

namespace Dravolia.Client.WinService.Connection
{
    public class AutoReconnectService
    {
        private readonly ConnectionManager connectionManager;
        private readonly IConfigBuilder configBuilder;
        /// <summary>
        /// A non-null value means listening has started; StartAsync and Stop use it as their only
        /// state flag, so it is replaced on each start and cleared on stop.
        /// </summary>
        private INetworkDiscoveryManager networkChangeManager;
        /// <summary>
        /// Serves both as the interval given to each CircuitExecutor and as the pause between
        /// Disconnect and Connect.
        /// </summary>
        private readonly TimeSpan reconnectRetryInterval = TimeSpan.FromSeconds(3);
        /// <summary>
        /// Serialises the disconnect/connect sequence so that overlapping network events cannot
        /// interleave their calls on the shared ConnectionManager.
        /// </summary>
        private readonly object syncObj = new object();

        public AutoReconnectService(ConnectionManager connectionManager, 
            IConfigBuilder configBuilder)
        {
            this.connectionManager = connectionManager;
            this.configBuilder = configBuilder;
        }

        public Task StartAsync()
        {
            // A second StartAsync while started returns at once, without creating or subscribing a
            // second manager.
            if (networkChangeManager != null)
            {
                return Task.CompletedTask;
            }

            var manager = networkChangeManager = new NetworkDiscoveryManager();
            networkChangeManager.NetworksAppeared += OnAppeared;
            
            // The handler is attached before Initialize, so events raised while initialising are
            // handled. The task initialises this call's manager, even if Stop has cleared the field.
            return Task.Run(() =>
            {
                manager.Initialize();
                Log.Debug("AutoReconnectService Start listening network");
            });
        }

        public void Stop()
        {
            if (networkChangeManager == null)
            {
                return;
            }

            // Unsubscribing before Dispose stops further callbacks from reaching OnAppeared once
            // the field is cleared.
            networkChangeManager.NetworksAppeared -= OnAppeared;
            networkChangeManager.Dispose();
            networkChangeManager = null;
            Log.Debug("AutoReconnectService Stop listening network");
        }

        void OnAppeared(object sender, ICollection<ConnectedNetwork> e)
        {
            if (e.Count == 0)
            {
                Log.Info("AutoReconnectService AutoReconnectService OnAppeared skipped.");
                return;
            }
            // Reads the same setting that ConfigBuilder.Build turns into a Uri, so a reconnect is
            // only attempted for a URL the validator accepts.
            if (!new ControllerUrlValidator().IsValid(UserSettings.Default.ControllerUri))
            {
                Log.Info("AutoReconnectService AutoReconnectService skipped. ControllerUri is empty");
                return;
            }
            var retryExecutor = new CircuitExecutor(4, reconnectRetryInterval);
            
            retryExecutor.Execute(ReconnectAction, true);
        }

        bool ReconnectAction()
        {
            Log.Info("AutoReconnectService Starting Reconnect logic");
            lock (syncObj)
            {
                Log.Info($"{nameof(AutoReconnectService)} starting connectionManager.State = {connectionManager.State}");
                // Example: internet reachable and manager running skips the block and returns
                // true; either check failing triggers a full disconnect and reconnect.
                if (!Connectivity.IsConnectedToInternet() || !connectionManager.IsRunning)
                {
                    Log.Info("AutoReconnectService Disconnecting");
                    // The existing connection is dropped first, so Connect starts from a
                    // disconnected manager.
                    connectionManager.Disconnect(false);
                    Connectivity.WaitForConnection(1);
                    Task.Delay(reconnectRetryInterval).Wait();
                    Log.Info("AutoReconnectService Connecting");
                    connectionManager.Connect(configBuilder.Build());
                    // After Connect, IsRunning is polled through a second executor with the same
                    // settings before the lock is released.
                    new CircuitExecutor(4, reconnectRetryInterval).Execute(()=> connectionManager.IsRunning, true);
                }
            }
            // Logged outside the lock, so another caller may already have changed the state shown
            // here.
            Log.Info($"{nameof(AutoReconnectService)} ending connectionManager.State = {connectionManager.State}");
            return connectionManager.IsRunning;
        }
    }
}
