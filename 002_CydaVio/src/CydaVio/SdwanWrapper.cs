/*
 * Managed wrapper over a native SDWAN instance held as a raw pointer. Its methods marshal string
 * arguments to ANSI heap memory, call the native function on that pointer and turn the native
 * status into a bool, int or string. Callback delegates and routing state are static fields shared
 * by every instance. GC.KeepAlive(this) after native calls keeps the wrapper reachable until they
 * return.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using Dravolia.Client.Common.Data;
using Dravolia.Client.Common.Data.Callback;
using Dravolia.Client.Common.Data.SD;
using Dravolia.Client.Common.Data.Sdwan;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Common.Sdwan;
using Dravolia.Client.Common.Settings;
using Dravolia.Client.Shared;
using LogDelegate = Dravolia.Client.Common.Data.Callback.LogDelegate;
using NotifyDelegate = Dravolia.Client.Common.Data.Callback.NotifyDelegate;
using SDUpdateDelegate = Dravolia.Client.Common.Data.Callback.SDUpdateDelegate;
using StateChangeDelegate = Dravolia.Client.Common.Data.Callback.StateChangeDelegate;

namespace CydaVio;

public partial class SdwanWrapper : IClient
{
	public static OAuthRequiredDelegate oauthRequiredDelegate;

	public static OAuthStartedDelegate oauthStartedDelegate;

	public static OAuthFinishedDelegate oauthFinishedDelegate;

	public static StateChangeDelegate stateChangeDelegate;

	public static LogDelegate logDelegate;

	public static NotifyDelegate notifyDelegate;

	public static SDUpdateDelegate sdUpdateDelegate;

	public static LocalProxyConfigDelegate localProxyConfigDelegate;

	public static AnalyticsDelegate analyticsUrlUpdatedDelegate;

	public static AnalyticsDelegate analyticsAuthKeyUpdatedDelegate;

	public static List<Route> currentRoutes;

	public static string routeHash;

	public static bool smartRoutingEnabled;

	/// <summary>
	/// Cleanup reads and zeroes this atomically; a nonzero old value triggers an extra
	/// packet-manager cleanup.
	/// </summary>
	public static int tunError;

	private Func<bool> shouldContinueRunning;

	private _PktDeviceType deviceType;

	private DnsHandler dnsHandler;

	/// <summary>
	/// Null means there is no native instance. Cleanup frees it and resets it to null, so Stop then
	/// only logs and GetSdwanProperty returns null.
	/// </summary>
	private unsafe sdwan_base* @base;

	public unsafe SdwanWrapper(TunDriverType tunDriver, Func<bool> runningStateCheck)
	{
		@base = null;
		Log.Info("Set network interface driver: {0}", tunDriver);
		shouldContinueRunning = runningStateCheck;
		// WINTUN maps to native device type 2 and any other driver maps to 1.
		deviceType = (_PktDeviceType)((tunDriver == TunDriverType.WINTUN) ? 2 : 1);
	}

	private void CleanupPacketManager()
	{
		Module1.PktMgr_Cleanup(deviceType);
		GC.KeepAlive(this);
	}

	public virtual unsafe void Stop(SdwanLogoutType logoutType)
	{
		Log.Debug("Request to stop the SDWAN loop.");
		// Without a native instance the request is only logged and nothing is stopped.
		if (@base != null)
		{
			sdwan_logout_type_t nativeLogoutType = logoutType.ToSdwanLogoutTypeValue();
			Module1.sdwan_events_loop_stop(@base, nativeLogoutType, 3u);
			Log.Debug("SDWAN is requested to stop.");
		}
		GC.KeepAlive(this);
	}

	public virtual unsafe string GetSdwanProperty(string propertyKey)
	{
		if (@base == null)
		{
			return null;
		}
		// The ANSI copy of the key is freed on every path out of this method.
		sbyte* nativeKey = (sbyte*)Marshal.StringToHGlobalAnsi(propertyKey);
		// Size query: with a null buffer and length 0 the call returns the size needed, 0 for a
		// missing key or a negative error. For example, a return of 12 leads to a 12-byte buffer
		// and a second call that fills it.
		int length = Module1.sdwan_property_get_string(@base, nativeKey, null, 0);
		if (length == 0)
		{
			Marshal.FreeHGlobal((IntPtr)nativeKey);
			Log.Error("SDWAN property key {0} is missing", propertyKey);
			GC.KeepAlive(this);
			return null;
		}
		if (length < 0)
		{
			Marshal.FreeHGlobal((IntPtr)nativeKey);
			Log.Error("Failed to read sdwan property {0} with error code", propertyKey, length);
			GC.KeepAlive(this);
			return null;
		}
		sbyte* buffer = (sbyte*)Module1.malloc((ulong)length);
		if (Module1.sdwan_property_get_string(@base, nativeKey, buffer, length) <= 0)
		{
			Marshal.FreeHGlobal((IntPtr)nativeKey);
			Module1.free(buffer);
			GC.KeepAlive(this);
			return null;
		}
		Marshal.FreeHGlobal((IntPtr)nativeKey);
		// The text is converted into a managed string before the native buffer is freed.
		string result = Module1.ToString(buffer);
		Module1.free(buffer);
		GC.KeepAlive(this);
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public virtual unsafe bool StartAuth(string authFlowId, string resourceId)
	{
		sbyte* nativeAuthFlowId = (sbyte*)Marshal.StringToHGlobalAnsi(authFlowId);
		sbyte* nativeResourceId = (sbyte*)Marshal.StringToHGlobalAnsi(resourceId);
		int result = Module1.sdwan_start_auth(@base, nativeAuthFlowId, nativeResourceId);
		Marshal.FreeHGlobal((IntPtr)nativeAuthFlowId);
		Marshal.FreeHGlobal((IntPtr)nativeResourceId);
		GC.KeepAlive(this);
		// Native status 0 is success; any other value gives false.
		return result == 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public virtual unsafe bool SetResourceFavoriteState(string resourceId, [MarshalAs(UnmanagedType.U1)] bool isFavorite)
	{
		sbyte* nativeResourceId = (sbyte*)Marshal.StringToHGlobalAnsi(resourceId);
		int result = Module1.sdwan_resource_set_favorite(@base, nativeResourceId, isFavorite);
		Marshal.FreeHGlobal((IntPtr)nativeResourceId);
		GC.KeepAlive(this);
		return result == 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public virtual unsafe bool SetMachineKey(string machineKeyString)
	{
		sbyte* nativeMachineKey = (sbyte*)Marshal.StringToHGlobalAnsi(machineKeyString);
		int result = Module1.sdwan_set_machine_key(@base, nativeMachineKey);
		GC.KeepAlive(this);
		return result == 0;
	}

	public virtual unsafe int SetFullTunnelMode(string remoteNetworkId, [MarshalAs(UnmanagedType.U1)] bool isEnabled, TimeSpan duration)
	{
		sbyte* nativeRemoteNetworkId = (sbyte*)Marshal.StringToHGlobalAnsi(remoteNetworkId);
		// The cast truncates toward zero, so 90.7 seconds becomes 90.
		long durationSecs = (long)duration.TotalSeconds;
		sdwan_full_tunnel_err_type error = Module1.sdwan_set_full_tunnel_mode(@base, nativeRemoteNetworkId, isEnabled, durationSecs);
		Marshal.FreeHGlobal((IntPtr)nativeRemoteNetworkId);
		GC.KeepAlive(this);
		return (int)error;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public virtual unsafe bool SetOption(SdwanOption option, object value)
	{
		// Both the option and its value are converted to native form before the single native
		// call.
		sdwan_option_t nativeOption = option.ToNativeSdwanOption();
		long nativeValue = option.ToNativeSdwanOptionValue(value);
		int result = Module1.sdwan_set_option(@base, nativeOption, nativeValue);
		GC.KeepAlive(this);
		return result == 0;
	}

	public static unsafe string GetSdwanVersion()
	{
		// Static, so it needs no native instance.
		return Module1.ToString(Module1.sdwan_version());
	}

	/// <summary>
	/// Tears down in order: drops the DNS handler and frees the native instance. Routing is updated
	/// with null and tunneling stopped only when a device exists and was tunneled. The packet
	/// manager is cleaned only after a recorded tunnel error, and WSACleanup runs last, only if
	/// Winsock was initialized.
	/// </summary>
	private unsafe void Cleanup(netdev_t* netdev, [MarshalAs(UnmanagedType.U1)] bool tunneled, [MarshalAs(UnmanagedType.U1)] bool wsa_initialized)
	{
		Log.Info("Cleanup the interface.");
		dnsHandler = null;
		if (@base != null)
		{
			Module1.sdwan_free(@base);
			@base = null;
		}
		if (netdev != null && tunneled)
		{
			UpdateRouting(netdev, null, false, null);
			Module1.netdev_stop_tunneling(netdev);
		}
		if (Interlocked.Exchange(ref tunError, 0) != 0)
		{
			Module1.PktMgr_Cleanup(deviceType);
		}
		if (wsa_initialized)
		{
			Module1.WSACleanup();
		}
		GC.KeepAlive(this);
	}

	/// <summary>
	/// Only the disposing path cleans the packet manager; a call with false does nothing.
	/// </summary>
	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			Module1.PktMgr_Cleanup(deviceType);
			GC.KeepAlive(this);
		}
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
		GC.KeepAlive(this);
	}
}
