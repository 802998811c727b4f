using System.ServiceModel;
using Autofac;
using Dravolia.Client.Common.Data.Config;
using Dravolia.Client.Common.PipeService;
using Dravolia.Client.Common.PipeService.Contracts;
using Dravolia.Client.Common.PipeService.Contracts.ConnectionFaults;
using Dravolia.Client.Common.PreconnectionChecks;
using Dravolia.Client.Common.PreconnectionChecks.Exceptions;
using Dravolia.Client.WinService.Connection;
using Dravolia.Client.WinService.Exceptions;

namespace Dravolia.Client.WinService
{
    /// <summary>
    /// One instance for the host, so ConnectionManager's events are forwarded once, to the client
    /// that holds the session.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class ConnectionService : IConnectionService
    {
        /// <summary>
        /// Resolved once, when the single instance is built.
        /// </summary>
        private readonly IClientContext clientContext = Locator.Container.Resolve<IClientContext>();
        private readonly ConnectionManager connectionManager = Locator.Container.Resolve<ConnectionManager>();
        private readonly IConfigBuilder configBuilder = Locator.Container.Resolve<IConfigBuilder>();
        private readonly AutoReconnectService autoReconnectService = Locator.Container.Resolve<AutoReconnectService>();
        private readonly PreconnectionChecksRunner preconnectionChecksRunner = Locator.Container.Resolve<PreconnectionChecksRunner>();

        public ConnectionService()
        {
            // CallbackService is null while no client holds a session; events are then dropped.
            connectionManager.StateChanged += state => clientContext.CallbackService?.OnStateChanged(state);
            connectionManager.OAuthStarted += args => clientContext.CallbackService?.OnOAuthStarted(args.Url, args.OauthType);
            connectionManager.OAuthFinished += args => clientContext.CallbackService?.OnOAuthFinished(args.OauthType, args.ErrorCode, args.ErrorMessage);
            connectionManager.Notify += (type, optional) => clientContext.CallbackService?.Notify(type, optional);
            connectionManager.SDInfoChanged += sd =>
            {
                // ServiceSentryData reads the user from here.
                UserSettings.Default.UserInfo = sd.User;
                UserSettings.Default.Save();
                clientContext.CallbackService?.SDChanged(sd);
            };
        }

        public void RunPreconnectionChecks(PreconnectionConfig args)
        {
            // Every operation hands its session to the client context before doing any work.
            clientContext.HandleSession(OperationContext.Current);
            try
            {
                // Blocks the call until the checks finish; a PreconnectionException becomes a
                // typed fault the client can catch.
                preconnectionChecksRunner.Start(args).GetAwaiter().GetResult();
            }
            catch (PreconnectionException e)
            {
                throw new FaultException<PreconnectionFault>(new PreconnectionFault(e.PreconnectionCheckType, e.Details), e.Message);
            }
        }

        public void Connect(ConnectionConfig config)
        {
            clientContext.HandleSession(OperationContext.Current);
            ConfigData configData;
            try
            {
                // Validated before anything is saved, so an invalid config leaves the settings
                // unchanged.
                configData = configBuilder.FromConnectionConfig(config);
            }
            catch (ConnectionConfigValidationException e)
            {
                throw new FaultException<ConnectionConfigValidationFault>(new ConnectionConfigValidationFault(e.Message), e.Message);
            }

            // Saved for ConfigBuilder.Build, which AutoReconnectService connects with.
            UserSettings.Default.ControllerUri = config.ControllerUrl;
            UserSettings.Default.Tenant = config.Tenant;
            UserSettings.Default.RedirectUrl = config.RedirectUrl;
            UserSettings.Default.DebugLogsEnabled = config.EnableDebugLogging;
            UserSettings.Default.ShareCrashReportsEnabled = config.ShareCrashReportsEnabled;
            UserSettings.Default.Save();
            // Connects before auto reconnect starts; StartAsync is not awaited.
            connectionManager.Connect(configData);
            autoReconnectService.StartAsync();
        }

        public void Disconnect()
        {
            clientContext.HandleSession(OperationContext.Current);
            // Auto reconnect stops first, so it cannot reconnect after the disconnect.
            autoReconnectService.Stop();
            connectionManager.Disconnect();
        }

        public ConnectionStatus State()
        {
            clientContext.HandleSession(OperationContext.Current);
            return connectionManager.State;
        }
    }
}
