/*
 * Owns the duplex named-pipe channel to the background connection service. It forwards connect,
 * disconnect and check calls to the service and turns the service's callbacks into .NET events.
 * The channel is created in the background at construction and rebuilt by
 * TryReconnectServiceComunication whenever a call finds it dead or it faults. A lock serialises
 * reconnection attempts. A CancellationTokenSource, replaced at the start of each attempt, lets
 * Disconnect stop the attempt in progress.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32;
using Dravolia.Client.Common.Data;
using Dravolia.Client.Common.Data.Callback;
using Dravolia.Client.Common.Data.SD;
using Dravolia.Client.Common.PipeService;
using Dravolia.Client.Common.PipeService.Contracts;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Common.Retry;
using Dravolia.Client.Windows.Connection.EventArguments;
using Dravolia.Client.Windows.Connection.Service.Auth;
using Dravolia.Client.Windows.Connection.Service.Data;
using GalaSoft.MvvmLight.Ioc;
using Dravolia.Client.Windows.Services;
using FaultReason = Dravolia.Client.Windows.Connection.Service.Data.FaultReason;
using OauthArgs = Dravolia.Client.Common.Data.Callback.OauthArgs;

namespace Dravolia.Client.Windows.Connection.Service
{
    /// <summary>
    /// Callbacks arrive on WCF threads, not the UI thread, and may run concurrently, so subscribers
    /// to these events must marshal to the UI themselves.
    /// </summary>
    [CallbackBehavior(
        UseSynchronizationContext = false,
        ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class ServiceCommunication : IServiceCommunication, ICallbackService, IChannelEvents
    {
        private readonly IServiceEndpoint _serviceEndpoint;
        /// <summary>
        /// Replaced by each CreateCommunicationChannel call, even when the new channel turns out to
        /// be unreachable.
        /// </summary>
        private IConnectionService _serviceChannel;
        private readonly object _sync = new object();
        /// <summary>
        /// Swapped for a fresh source at the start of every reconnection attempt. Disconnect
        /// cancels whichever one is current.
        /// </summary>
        private CancellationTokenSource _reconnectionCancelation = new CancellationTokenSource();

        public event EventHandler CommunicationChannelOpened;
        public event EventHandler CommunicationChannelClosed;
        public event EventHandler<ChannelConnectionFailedEventArgs> CommunicationChannelFailed;

        public event EventHandler<ConnectionStatusChangedEventArgs> ConnectionStatusChanged;
        public event EventHandler<OauthArgs> OAuthStarted;
        public event EventHandler<OauthFinishedArgs> OAuthFinished;
        public event EventHandler<NotifyEventArgs> Notified;
        public event EventHandler<SDChangedEventArgs> SDChanged;

        public ServiceCommunication(IServiceEndpoint serviceEndpoint)
        {
            _serviceEndpoint = serviceEndpoint;

            // no need to wait task to comlete ConstructorShouldDoMoreThanAssignment warning.
            Task.Run(() => CreateCommunicationChannel());
        }


        public void Connect(ConnectionConfig config)
        {

            // Runs on a worker thread so the caller returns at once. The outcome is reported only
            // through ConnectionStatusChanged.
            Task.Run(() =>
            {
                // Authenticating is published before the channel check, so the UI shows progress
                // even while a reconnect is being retried.
                ConnectionStatusChanged?.Invoke(this, new ConnectionStatusChangedEventArgs(ConnectionStatus.Authenticating));
                if(!_serviceChannel.IsAlive())
                {
                    if(!TryReconnectServiceComunication())
                    {
                        // Falls back to Idle when the pipe cannot be restored, since no connection
                        // attempt was made.
                        ConnectionStatusChanged?.Invoke(this, new ConnectionStatusChangedEventArgs(ConnectionStatus.Idle));
                        return;
                    }
                }

                Log.Debug($"[WinServiceCommunication] Connect");

                try
                {
                    _serviceChannel.Connect(config);
                }
                catch (FaultException<Common.PipeService.Contracts.ConnectionFaults.ConnectionConfigValidationFault> e)
                {
                    // A config validation fault gets the could-not-connect message, and any other
                    // failure gets the general connection-failed message below. Both end in Error.
                    Log.Error(e, $"Connection failed.");
                    SimpleIoc.Default.GetInstance<ErrorService>().SetErrorStatus(error: true, Properties.Resources.Error_CouldNotConnect);
                    ConnectionStatusChanged?.Invoke(this, new ConnectionStatusChangedEventArgs(ConnectionStatus.Error));
                }
                catch (Exception e)
                {
                    Log.Error(e, $"Connection failed.");
                    SimpleIoc.Default.GetInstance<ErrorService>().SetErrorStatus(error: true, Properties.Resources.Error_ConnectionFailed);
                    ConnectionStatusChanged?.Invoke(this, new ConnectionStatusChangedEventArgs(ConnectionStatus.Error));
                }
            });
        }

        public void Disconnect()
        {
            try
            {
                Log.Debug($"[WinServiceCommunication] Disconnect");

                _serviceChannel.Disconnect();
            }
            catch (Exception e)
            {
                Log.Error(e, $"[WinServiceCommunication] Disconnect error");
                // A failing disconnect cancels the current reconnection token. An attempt in
                // progress then stops at its next retry without marking the channel reconnected.
                _reconnectionCancelation.Cancel();
            }
        }

        public void RunPreconnectionChecks(Common.PreconnectionChecks.PreconnectionConfig args)
        {
            if (_serviceChannel.IsAlive())
            {
                Log.Debug($"[WinServiceCommunication] RunPreconnectionChecks");

                _serviceChannel.RunPreconnectionChecks(args);
            }
        }

        public ConnectionStatus GetConnectionStatus()
        {
            // Calls the service directly and lets any pipe exception propagate.
            // ServiceKeepAliveMonitor relies on that to detect a dead channel.
            return _serviceChannel.State();
        }

        void ICallbackService.OnStateChanged(ConnectionStatus state)
        {
            Log.Debug($"[WinServiceCommunication] Callack State = {state}");
            ConnectionStatusChanged?.Invoke(this, new ConnectionStatusChangedEventArgs(state));
        }

        public void OnOAuthStarted(string authUrl, OauthType oauthType)
        {
            OAuthStarted?.Invoke(this, new OauthArgs(authUrl, oauthType));
        }

        public void OnOAuthFinished(OauthType oauthType, int errorCode, string errorMessage)
        {
            OAuthFinished?.Invoke(this, new OauthFinishedArgs(oauthType, errorCode, errorMessage));
        }

        void ICallbackService.Notify(NotificationType notificationType, ulong optional)
        {
            Notified?.Invoke(this, new NotifyEventArgs(notificationType, optional));
        }

        void ICallbackService.SDChanged(SDData sd)
        {
            SDChanged?.Invoke(this, new SDChangedEventArgs(sd.AdminUrl, sd.User, sd.Resources));
        }

        private void CreateCommunicationChannel()
        {
            Log.Debug($"Create WinService communication channel");
            string serviceEndpointUri = _serviceEndpoint.GetEndpointUri();

            // InstanceContext(this) routes the service's callbacks to this object's
            // ICallbackService methods. The pipe address comes from IServiceEndpoint.
            var serviceChannel = new DuplexChannelFactory<IConnectionService>(
                                new InstanceContext(this),
                                new NetNamedPipeBinding(),
                                new EndpointAddress(serviceEndpointUri))
            {
                Endpoint = { EndpointBehaviors = { new ClientAuthenticationEndpointBehavior() } },
                Credentials = { Windows = { AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Impersonation } }
            }.CreateChannel();


            // Opened is raised and Faulted is watched only when the first call succeeds. A dead
            // channel is still stored, so later IsAlive checks fail and lead to reconnection.
            if (serviceChannel.IsAlive())
            {
                Log.Debug($"WinService communication channel is opened");
                CommunicationChannelOpened?.Invoke(this, EventArgs.Empty);
                (serviceChannel as IClientChannel).Faulted += OnCommunicationFaulted;
            }

            _serviceChannel = serviceChannel;
        }

        private void OnCommunicationFaulted(object sender, EventArgs e)
        {
            // Detaches from the faulted channel so this handler runs at most once for it.
            Log.Debug($"WinService communication channel Faulted");

            (sender as IClientChannel).Faulted -= OnCommunicationFaulted;
            // Closed is raised before Idle so listeners still see the previous state.
            // ConnectionServiceManager checks IsRunning on Closed to decide whether to reconnect.
            CommunicationChannelClosed?.Invoke(this, EventArgs.Empty);
            ConnectionStatusChanged?.Invoke(this, new ConnectionStatusChangedEventArgs(ConnectionStatus.Idle));
            // Reconnection runs in the background so the thread raising Faulted is not held up by
            // the retries.
            Task.Run(() =>{TryReconnectServiceComunication();});
        }

        public bool TryReconnectServiceComunication()
        {
            // The lock makes concurrent callers, such as the fault handler, Connect and the
            // keep-alive monitor, wait for each other instead of building channels in parallel.
            lock (_sync)
            {
                Log.Debug($"Try reconnect WinService communication channel");
                bool isReconnected = false;
                _reconnectionCancelation = new CancellationTokenSource();
                // The retry policy is built with a count of 3 and a 3-second interval. How the
                // attempts are spaced is left to RetryExecutor.
                var backoff = new RetryExecutor(new RetryStrategy(3, TimeSpan.FromSeconds(3)));

                try
                {
                    backoff.Retry(() =>
                    {
                        if (_reconnectionCancelation.Token.IsCancellationRequested)
                        {
                            return;
                        }

                        if (_serviceChannel.IsAlive())
                        {
                            isReconnected = true;
                            return;
                        }

                        // A freshly created channel may be unreachable. Calling State makes that
                        // attempt throw, so it is not counted as reconnected.
                        CreateCommunicationChannel();
                        _serviceChannel.State();

                        isReconnected = true;
                    });
                }
                catch (FaultException<Common.PipeService.Contracts.ConnectionFaults.AnotherClientIsConnectedFault> e)
                {
                    Log.Error(e, "TryReconnectServiceComunication failed");
                    // A fault saying another client holds the service is reported on its own.
                    // Every other failure is reported as ServiceFault.
                    CommunicationChannelFailed?.Invoke(this, new ChannelConnectionFailedEventArgs(FaultReason.AnotherClientConnected));
                }
                catch (Exception e)
                {
                    Log.Error(e, $"TryReconnectServiceComunication failed");
                    CommunicationChannelFailed?.Invoke(this, new ChannelConnectionFailedEventArgs(FaultReason.ServiceFault));
                }

                // True only if some attempt found or built a channel that answered; a cancelled
                // attempt leaves it false.
                return isReconnected;
            }
        }
    }
}
