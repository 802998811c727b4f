using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Dravolia.Client.Common.Data;
using Dravolia.Client.Common.Data.Callback;
using Dravolia.Client.Common.Data.Config;
using Dravolia.Client.Common.Data.Exceptions;
using Dravolia.Client.Common.Data.SD;
using Dravolia.Client.Common.Data.Sdwan;
using Dravolia.Client.Common.Extensions;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Common.Settings;
using Dravolia.Client.Common.Windows.DeviceDetails;
using Callbacks = Dravolia.Client.Common.Data.Callback.Callbacks;
using OauthArgs = Dravolia.Client.Common.Data.Callback.OauthArgs;

namespace CydaVio;

public partial class SdwanWrapper
{
	/// <summary>
	/// Static, like the delegates it calls, so the engine's callback stays reachable while it runs.
	/// </summary>
	private static readonly unsafe sdwan_event_fn eventCallback = OnEngineEvent;

	private readonly ConfigData config;

	private DeviceInfo deviceInfo;

	private volatile bool stopRequested;

	public SdwanWrapper(ConfigData config)
		: this(TunDriverType.WINTUN, null)
	{
		this.config = config;
		shouldContinueRunning = () => !stopRequested;
	}

	/// <summary>
	/// Blocks until the engine's loop ends, then reports Idle. Failures are logged, not thrown.
	/// </summary>
	public unsafe int Run(Callbacks callbacks)
	{
		stateChangeDelegate = callbacks.StateChangeDelegate;
		logDelegate = callbacks.LogDelegate;
		oauthStartedDelegate = callbacks.OAuthStartedDelegate;
		oauthFinishedDelegate = callbacks.OAuthFinishedDelegate;
		notifyDelegate = callbacks.NotifyDelegate;
		sdUpdateDelegate = callbacks.SDUpdateDelegate;
		int result = -1;
		IntPtr configJson = Marshal.StringToHGlobalAnsi(config.ToJson());
		IntPtr deviceInfoJson = Marshal.StringToHGlobalAnsi(deviceInfo?.ToJson());
		try
		{
			@base = Module1.sdwan_new((sbyte*)configJson, eventCallback);
			if (deviceInfo != null)
			{
				Module1.sdwan_set_device_info(@base, (sbyte*)deviceInfoJson);
			}
			if (shouldContinueRunning())
			{
				result = Module1.sdwan_events_loop_run(@base);
			}
		}
		catch (Exception ex)
		{
			Log.Error(ex, "SDWAN loop failed");
		}
		finally
		{
			Marshal.FreeHGlobal(configJson);
			Marshal.FreeHGlobal(deviceInfoJson);
			Cleanup(null, false, false);
			OnEngineEvent(sdwan_event_t.SDWAN_EVENT_STATE, (long)SdwanState.Idle, 0, null);
		}
		return result;
	}

	/// <summary>
	/// Before the engine exists, this keeps Run from starting its loop.
	/// </summary>
	public void Stop()
	{
		stopRequested = true;
		Stop(SdwanLogoutType.None);
	}

	public unsafe void NetworkChange()
	{
		if (Module1.sdwan_network_changed(@base) != 0)
		{
			throw new NetworkChangeException("SDWAN refused the network change");
		}
		GC.KeepAlive(this);
	}

	/// <summary>
	/// Kept for Run, which hands it to the engine.
	/// </summary>
	public bool SetDeviceInfo(DeviceInfo deviceInfo)
	{
		this.deviceInfo = deviceInfo;
		return true;
	}

	/// <summary>
	/// Cleanup calls it with no network config, which leaves no routes.
	/// </summary>
	private unsafe void UpdateRouting(netdev_t* netdev, sdwan_network_config_t* networkConfig, bool smartRouting, string hash)
	{
		currentRoutes = new List<Route>();
		smartRoutingEnabled = smartRouting;
		routeHash = hash;
	}

	/// <summary>
	/// Runs on the engine's thread; an exception is logged here so that none goes back into the
	/// engine.
	/// </summary>
	private static unsafe void OnEngineEvent(sdwan_event_t type, long a, long b, sbyte* text)
	{
		try
		{
			switch (type)
			{
				case sdwan_event_t.SDWAN_EVENT_STATE:
					stateChangeDelegate?.Invoke((SdwanState)a);
					break;
				case sdwan_event_t.SDWAN_EVENT_LOG:
					logDelegate?.Invoke((SdwanLogLevel)a, Module1.ToString(text));
					break;
				case sdwan_event_t.SDWAN_EVENT_OAUTH_STARTED:
					oauthStartedDelegate?.Invoke(new OauthArgs(Module1.ToString(text), (OauthType)a));
					break;
				case sdwan_event_t.SDWAN_EVENT_OAUTH_FINISHED:
					oauthFinishedDelegate?.Invoke(new OauthFinishedArgs((OauthType)a, (int)b, Module1.ToString(text)));
					break;
				case sdwan_event_t.SDWAN_EVENT_NOTIFY:
					notifyDelegate?.Invoke((NotificationType)a, (ulong)b);
					break;
				case sdwan_event_t.SDWAN_EVENT_SD_UPDATE:
					sdUpdateDelegate?.Invoke(Module1.ToString(text).FromJson<SDData>());
					break;
			}
		}
		catch (Exception ex)
		{
			Log.Error(ex, "SDWAN event {0} failed", type);
		}
	}
}
