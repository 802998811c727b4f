/*
 * Runs an SDWAN client and relays its events. Connect builds a client through the overridable
 * CreateClient, wraps it in an SdwanRunner, passes it device details, and starts RunAsync with
 * callbacks that point back to the private handlers here. Those handlers re-raise the callbacks as
 * public events, and native log lines go to Log by severity. SdwanState changes only through the
 * state callback. Disconnect stops the runner, blocks until the run task ends, and can delete
 * protected data. NetworkChange and GetProperty use sdwanRunner, which stays null until the first
 * Connect.
 */
using Dravolia.Client.Common.Data.Callback;
using Dravolia.Client.Common.Data.Config;
using Dravolia.Client.Common.Data.SD;
using Dravolia.Client.Common.DataProtection;
using Dravolia.Client.Common.Infrastructure;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Common.Infrastructure.Sentry;
using Dravolia.Client.Common.PipeService;
using Dravolia.Client.Common.Sdwan;
using Dravolia.Client.WinService.DeviceInformation;
using System;
using System.Threading.Tasks;
using Dravolia.Client.Common.Data;
using Callbacks = Dravolia.Client.Common.Data.Callback.Callbacks;
using ConfigData = Dravolia.Client.Common.Data.Config.ConfigData;
using OauthArgs = Dravolia.Client.Common.Data.Callback.OauthArgs;
using SdwanLogLevel = Dravolia.Client.Common.Data.Config.SdwanLogLevel;

namespace Dravolia.Client.WinService.Connection
{
	/// <summary>
	/// Base class for managing connection to dravolia service
	/// </summary>
	public class ConnectionManager
	{
		public event Action<ConnectionStatus> StateChanged;
		public event Action<OauthArgs> OAuthStarted;
		public event Action<OauthFinishedArgs> OAuthFinished;
		public event Action<NotificationType, ulong> Notify;
		public event Action<SDData> SDInfoChanged;
		
		private SdwanRunner sdwanRunner;
		private SdwanState SdwanState { get; set; }
		public ConnectionStatus State => SdwanState.ToConnectionStatus();
		
		/// <summary>
		/// Only Ready and Authenticating count as running; Connecting, Reconnecting and Idle do
		/// not.
		/// </summary>
		public bool IsRunning => SdwanState == SdwanState.Ready || SdwanState == SdwanState.Authenticating;
		
		private Task<int> clientTask;
		private ConfigData config;
		
		private readonly IDeviceInfoProvider deviceInfoProvider;
		
		public ConnectionManager(IDeviceInfoProvider deviceInfoProvider)
		{
			SdwanState = SdwanState.Idle;
			this.deviceInfoProvider = deviceInfoProvider;
		}

		/// <summary>
		/// Only Idle, Connecting and Reconnecting start a client; in any other state the call does
		/// nothing. Reconnecting first tears down the old runner, and with Disconnect's default
		/// argument that also deletes the stored tokens.
		/// </summary>
		public void Connect(ConfigData config)
		{
			if (SdwanState == SdwanState.Idle ||
			    SdwanState == SdwanState.Connecting)
			{
				ConnectClient(config);
			}
			else if (SdwanState == SdwanState.Reconnecting)
			{
				Disconnect();
				ConnectClient(config);
			}
		}

		public void Disconnect(bool deleteCachedTokens = true)
		{
			// With no runner, the method skips straight to token deletion, so it can be called
			// before any Connect.
			if (sdwanRunner != null)
			{
				Log.Debug("ConnectionManager.Disconnect");
				// After Stop, Wait blocks the caller until the run task finishes, so this call can
				// take as long as the runner needs to exit.
				sdwanRunner.Stop(10);
				if (clientTask != null)
				{
					clientTask.Wait();
				}
			}

			if (deleteCachedTokens)
			{
				DataProtectionService.Instance.DeleteAll();
			}
			Log.Debug("ConnectionManager disconnected");
		}
		
		public void NetworkChange()
		{
			sdwanRunner.NetworkChange();
		}

		private void ConnectClient(ConfigData config)
		{
			var client = CreateClient(config);
			sdwanRunner = new SdwanRunner(client);
			try
			{
				// A failure to collect or set device details is only logged and reported, so the
				// connection still starts without them.
				sdwanRunner.SetDeviceInfo(deviceInfoProvider.GetDeviceDetails());
			}
			catch (Exception ex)
			{
				Log.Error(ex, "SetDeviceInfo failed");
				SentryClient.Current.SendException(ex, "SetDeviceInfo failed");
			}
			var callbacks = CreateCallbacks();
			
			// The config is stored only after the run task has started.
			clientTask = sdwanRunner.RunAsync(callbacks);
			this.config = config;
		}


		private Callbacks CreateCallbacks()
		{
			return new Callbacks
			{
				OAuthStartedDelegate = OAuthStartedHandle,
				OAuthFinishedDelegate = OAuthFinishedHandle,
				StateChangeDelegate = StateChangedHandle,
				LogDelegate = LogMessage,
				NotifyDelegate = NotifyHandle,
				SDUpdateDelegate = SDUpdateHandle
			};
		}

		private void OAuthStartedHandle(OauthArgs args)
		{
			var oauthArgs = new OauthArgs(args.Url, args.OauthType);
			OAuthStarted?.Invoke(oauthArgs);
		}

		private void OAuthFinishedHandle(OauthFinishedArgs args)
		{
			OAuthFinished?.Invoke(args);
			if (args.HasError)
			{
				Log.Error($"ConnectionManager Auth failed. errorCode: {args.ErrorCode}, errorMessage: {args.ErrorMessage}");
			}
		}

		private void NotifyHandle(NotificationType notificationType, ulong optional)
		{
			Log.Info($"{nameof(ConnectionManager)} sdwan notification type = {notificationType}, optional = {optional}");
			Notify?.Invoke(notificationType, optional);
		}

		private void SDUpdateHandle(SDData sdData)
		{
			Log.Debug("SDUpdateHandle");
			SDInfoChanged?.Invoke(sdData);
		}

		private void StateChangedHandle(SdwanState newState)
		{
			
			Log.Info($"ConnectionManager.{nameof(StateChanged)} callback {SdwanState} -> {newState}");
			// Idle to Connecting is taken over silently, without raising StateChanged.
			if (SdwanState == SdwanState.Idle && newState == SdwanState.Connecting)
			{
				//can only happen when recreating the state when the client is reconnecting
				SdwanState = newState;
				return;
			}

			if (newState == SdwanState.Error)
			{
				Log.Error("Unrecoverable Error - Disconnecting");
				// Disconnect runs on a separate task so this callback does not block waiting on
				// clientTask. The state below still moves to Error and StateChanged still fires.
				Task.Run(() => Disconnect());
			}
			// Repeated reports of the same state raise no event.
			if (SdwanState != newState)
			{
				SdwanState = newState;
				Log.Info($"ConnectionManager {nameof(State)} = {SdwanState}");
				StateChanged?.Invoke(State);
			}
		}

		private void LogMessage(SdwanLogLevel level, string msg)
		{
			// Trailing newlines are stripped. Notice logs as Info, Err and Crit log as Error, and
			// unknown levels are dropped.
			var message = "[SDWAN] " + msg.TrimEnd('\n');
			switch (level)
			{
				case SdwanLogLevel.Debug:
					Log.Debug(message);
					break;
				case SdwanLogLevel.Notice:
				case SdwanLogLevel.Info:
					Log.Info(message);
					break;
				case SdwanLogLevel.Warning:
					Log.Warning(message);
					break;
				case SdwanLogLevel.Err:
				case SdwanLogLevel.Crit:
					Log.Error(message);
					break;
				case SdwanLogLevel.Emerg:
					Log.Fatal(message);
					break;
				default:
					break;
			}
		}
		
		/// <summary>
		/// create sdwan client
		/// </summary>
		protected virtual IClient CreateClient(ConfigData config)
		{
			// Subclasses can override this to supply a different IClient.
			return new CydaVio.SdwanWrapper(config);
		}
		
		public string GetProperty(string property)
		{
			return sdwanRunner.GetSdwanProperty(property);
		}
	}
}
