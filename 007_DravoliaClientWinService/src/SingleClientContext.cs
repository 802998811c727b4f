/*
 * Allows only one connected pipe client at a time. The first session to reach HandleSession claims
 * the slot: its id is recorded, channel closure is hooked, the callback channel is stored, and the
 * username and log setup are taken from the caller's Windows identity. Any other session id then
 * gets AnotherClientIsConnectedFault. When the active channel closes, OnChannelClosed frees the
 * slot, disconnects a running connection and restores default logging.
 */
using System;
using System.IO;
using System.Security.Principal;
using System.ServiceModel;
using Dravolia.Client.Common.Infrastructure;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Common.Infrastructure.Logs.NLog;
using Dravolia.Client.Common.PipeService.Contracts;
using Dravolia.Client.Common.PipeService.Contracts.ConnectionFaults;
using Dravolia.Client.WinService.Connection;

namespace Dravolia.Client.WinService
{
    public class SingleClientContext : IClientContext
    {
        private readonly ConnectionManager connectionManager;
        /// <summary>
        /// Null means no client holds the slot.
        /// </summary>
        string activeSession;
        public SingleClientContext(ConnectionManager connectionManager)
        {
            this.connectionManager = connectionManager;
        }

        public ICallbackService CallbackService { get; private set; }

        public string Username { get; private set; }

        public void HandleSession(OperationContext context)
        {

            // Example: session "A" claims the slot; later calls from "A" pass both checks
            // unchanged, while a call from "B" faults below.
            if (activeSession == null)
            {
                activeSession = context.SessionId;
                // Only the claiming session's channel is subscribed, so its closure is what
                // releases the slot.
                context.Channel.Closed += OnChannelClosed;
                CallbackService = context.GetCallbackChannel<ICallbackService>();
                var identity = context.ServiceSecurityContext.WindowsIdentity;
                ApplyIdentity(identity);
                Log.Info("HandleSession successful. sessionId = " + context.SessionId + " user = " + context.ServiceSecurityContext.WindowsIdentity.Name);
            }

            if (activeSession != context.SessionId)
            {
                Log.Error("HandleSession error for user " + context.ServiceSecurityContext.WindowsIdentity.Name + ". Only one active session is allowed. sessionId = " + context?.SessionId + " activeSessionId = " + activeSession);
                throw new FaultException<AnotherClientIsConnectedFault>(new AnotherClientIsConnectedFault());
            }
        }

        void ApplyIdentity(WindowsIdentity identity)
        {
            Username = identity.Name;

            // Logging is reinitialised while impersonating, in the client's user context; other
            // impersonation levels skip this, and logging stays as set at startup.
            if (identity.ImpersonationLevel == TokenImpersonationLevel.Impersonation)
            {
                using (identity.Impersonate())
                {
                    NLogManager.Current.Init(AppPaths.Instance.DravoliaName, Path.GetFileNameWithoutExtension(AppDomain.CurrentDomain.FriendlyName));
                    NLogManager.Current.SetDebugMode(UserSettings.Default.DebugLogsEnabled);
                }
            }
        }

        void OnChannelClosed(object sender, EventArgs args)
        {
            var sessionId = ((IContextChannel)sender).SessionId;
            Log.Info("Session " + sessionId + " disconnected");
            // Only the session holding the slot can release it and disconnect the connection.
            if (sessionId == activeSession)
            {

                CallbackService = null;
                if (connectionManager.IsRunning)
                {
                    connectionManager.Disconnect(true);
                }
                // Reverts logging to the default setup used in Main, undoing the per-user setup
                // from ApplyIdentity.
                NLogManager.Current.Init();
                // Cleared last, so a new client can claim the slot only after the disconnect and
                // the log reset have run.
                activeSession = null;
            }
        }
    }
}
