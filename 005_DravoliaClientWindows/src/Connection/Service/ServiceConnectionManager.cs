/*
 * Drives the client's connection from the UI side. It turns ServiceCommunication's events into a
 * single visual State, keeps the latest service data in memory, and decides when to connect,
 * disconnect or reconnect. Connect builds a fresh config and sends it through
 * IServiceCommunication. State changes flow back through ConnectionStateChangedHandle, which
 * clears the cached data on Idle or Error and raises StateChanged only on real changes. Mandatory
 * updates and update-required notifications force a disconnect. A channel closed while running
 * triggers one automatic reconnect once the pipe reopens.
 */
using Microsoft.Win32;
using System;
using Dravolia.Client.Common.Data;
using Dravolia.Client.Common.Data.SD;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Common.PipeService;
using Dravolia.Client.Common.PipeService.Contracts;
using Dravolia.Client.Windows.Connection.EventArguments;
using Dravolia.Client.Windows.Connection.Resources;
using Dravolia.Client.Windows.Services;
using GalaSoft.MvvmLight.Ioc;
using System.Collections.Generic;
using System.Linq;
using Dravolia.Client.Windows.Update;
using Dravolia.Client.Common.Data.Callback;
using UserInfo = Dravolia.Client.Common.Data.SD.UserInfo;
using OauthArgs = Dravolia.Client.Common.Data.Callback.OauthArgs;

namespace Dravolia.Client.Windows.Connection.Service
{
    /// <summary>
    /// Reads the named-pipe endpoint URI the service publishes in a LocalMachine registry value,
    /// opened read-only.
    /// </summary>
    internal class ServiceConnectionEndpoint : IServiceEndpoint
    {
        public string GetEndpointUri()
        {
            using var key = Registry.LocalMachine.OpenSubKey(Common.PipeService.ServiceInfo.RegistryKey, false);
            return key.GetValue(ServiceInfo.RegistryValueName) as string;
        }
    }

    public class ConnectionServiceManager : IConnectionManager, IConnectionResources
    {
        private readonly IConnectionConfigBuilder configBuilder;
        private readonly IUpdateService updateService;

        private readonly IServiceCommunication communicationService;
        private readonly IChannelEvents channelEvents;
        private SDData sdData = null;

        public ConnectionServiceManager(IServiceCommunication communicationService,
                                        IChannelEvents channelEvents,
                                        IConnectionConfigBuilder configBuilder,
                                        IUpdateService updateService)
        {
            this.configBuilder = configBuilder;
            this.updateService = updateService;
            this.communicationService = communicationService;
            this.channelEvents = channelEvents;

            communicationService.ConnectionStatusChanged += OnServiceConnectionStatusChanged;
            communicationService.OAuthStarted += OnServiceOAuthStarted;
            communicationService.OAuthFinished += OnServiceOAuthFinished;
            communicationService.Notified += OnServiceNotified;
            communicationService.SDChanged += OnServiceSDChanged;

            channelEvents.CommunicationChannelClosed += OnServiceChannelClosed;

            updateService.UpdateActionChanged += OnUpdatesAvailable;

            State = VisualConnectivityStatus.Offline;
        }

        public event Action<VisualConnectivityStatus> StateChanged;
        public event Action<OauthArgs> OAuthStarted;
        public event Action<OauthFinishedArgs> OAuthFinished;
        public VisualConnectivityStatus State { get; private set; } = VisualConnectivityStatus.Offline;
        /// <summary>
        /// Authenticating counts as running too, so update handling and channel-closure handling
        /// treat an attempt in progress like a live connection.
        /// </summary>
        public bool IsRunning => State == VisualConnectivityStatus.Online || State == VisualConnectivityStatus.Authenticating;
        /// <summary>
        /// Null until the service first sends resource data, and null again after any Idle or Error
        /// state.
        /// </summary>
        public IEnumerable<Resource> Resources => sdData?.Resources;
        public event System.EventHandler<ResourcesUpdatedEventArgs> ResourcesUpdated;

        public void Connect()
        {
            // Online and Authenticating fall through without action, so repeated Connect calls do
            // not start a second attempt. From Error, the old session is disconnected first.
            if(State == VisualConnectivityStatus.Offline)
            {
                ConnectClient();
            } 
            else if(State == VisualConnectivityStatus.Error)
            {
                Disconnect();
                ConnectClient();
            }
        }

        private void OnServiceChannelClosed(object sender, EventArgs e)
        {
            Log.Debug($"ConnectionServiceManager OnServiceChannelClosed");

            // Runs before ServiceCommunication publishes Idle, so State still holds the value it
            // had before the closure.
            if (IsRunning)
            {
                Log.Debug($"OnServiceChannelClosed waiting for channel opening to reconnect client");

                // Waits for the next Opened event instead of reconnecting now, because the pipe
                // itself has to be restored first.
                channelEvents.CommunicationChannelOpened += AutoReconnect;
            }
        }

        private void AutoReconnect(object sender, EventArgs e)
        {
            Log.Debug($"AutoReconnect");

            // Detaches first so that one closure produces exactly one reconnect.
            channelEvents.CommunicationChannelOpened -= AutoReconnect;
            ConnectClient();
        }

        public void Disconnect()
        {
            Log.Debug($"ConnectionServiceManager Disconnect");

            communicationService.Disconnect();
        }

        public void NetworkChange()
        {
        }

        private void UpdateUserInfo(UserInfo sdUserInfo)
        {
           // Saves when no UserInfo is stored yet or the stored one differs.
           if(UserSettings.Default.UserInfo?.Equals(sdUserInfo) != true)
           {
                UserSettings.Default.UserInfo = sdUserInfo;
                UserSettings.Default.Save();
            }
        }

        private void ConnectClient()
        {
            Log.Debug($"ConnectionServiceManager ConnectClient");

            var configuration = configBuilder.Build();
            communicationService.Connect(configuration);
        }

        private void OnUpdatesAvailable(object sender, UpdateActionEventArgs e)
        {
            // A mandatory update ends a running or authenticating session. Otherwise the event is
            // ignored.
            if (e.UpdateAction == Update.Models.UpdateAction.Mandatory && IsRunning)
            {
                Disconnect();
            }
        }

        private void OnServiceConnectionStatusChanged(object sender, Connection.EventArguments.ConnectionStatusChangedEventArgs args)
        {
            ConnectionStateChangedHandle(args.ConnectionStatus);
        }

        private void OnServiceOAuthStarted(object sender, Common.Data.Callback.OauthArgs args)
        {
            OAuthStarted?.Invoke(args);
        }

        private void OnServiceOAuthFinished(object sender, Common.Data.Callback.OauthFinishedArgs args)
        {
            Log.Debug($"ConnectionServiceManager Service OAuth Finished with " + (args.HasError ? $"error: {args.ErrorMessage}" : "no error"));

            OAuthFinished?.Invoke(args);
        }

        private void OnServiceNotified(object sender, NotifyEventArgs args)
        {
            Log.Info($"{nameof(ConnectionServiceManager)} Notify callback. NotificationType = {args.NotificationType}, optional = {args.Optional}");
            if (args.NotificationType == NotificationType.UpdateRequired)
            {
                // Disconnect is started without waiting for it, so the update check begins
                // immediately on the callback thread.
                System.Threading.Tasks.Task.Run(() =>
                {
                    Disconnect();
                });
                updateService.CheckUpdatesAsync("");
            }
        }

        private void OnServiceSDChanged(object sender, SDChangedEventArgs sdEventArgs)
        {
            UpdateUserInfo(sdEventArgs.UserInfo);
            // Stores a list copy of the resources, while the event below passes on the received
            // sequence as it is.
            sdData = new SDData()
                     {
                         Resources = sdEventArgs.Resources?.ToList(),
                         User = sdEventArgs.UserInfo,
                         AdminUrl = sdEventArgs.AdminUrl
                     };

            ResourcesUpdated?.Invoke(this, new ResourcesUpdatedEventArgs(sdEventArgs.Resources));
        }        

        private void ConnectionStateChangedHandle(ConnectionStatus state)
        {
            Log.Debug($"{nameof(ConnectionServiceManager)} StateChanged callback {State} -> {state}");

            // Skipped while Authenticating. Connect's own failure path sets its specific message
            // and then reports Error from that state, so that message is not overwritten here.
            if (state == ConnectionStatus.Error && State != VisualConnectivityStatus.Authenticating)
            {
                SimpleIoc.Default.GetInstance<ErrorService>().SetErrorStatus(error: true, Properties.Resources.Error_ConnectionFailed);
            }
            
            // Cached resources are dropped whenever the session ends or fails.
            if(state == ConnectionStatus.Idle || state == ConnectionStatus.Error)
            {
                sdData = null;
            }

            var visualState = state.ToVisualConnectivityStatus();
            // For example, Idle arriving while already Offline maps to Offline again and raises
            // nothing. Connected arriving from Authenticating changes State to Online and raises
            // StateChanged.
            if (State != visualState)
            {
                State = visualState;
                StateChanged?.Invoke(State);
            }
        }
    }
}
