// Stands in for the native network engine library that CydaVio's SdwanWrapper calls through
// Module1: the functions it calls, keeping an Engine per handle. No tunnel, packet manager or
// sockets exist here, so the functions that would release them have nothing to do.
using System;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

public static unsafe class Module1
{
    private static readonly ConcurrentDictionary<IntPtr, Engine> engines = new ConcurrentDictionary<IntPtr, Engine>();
    private static readonly sbyte* version = (sbyte*)Marshal.StringToHGlobalAnsi("0.0.0-stand-in");
    private static long lastHandle;

    public static sbyte* sdwan_version() => version;

    /// <summary>
    /// config is the client's ConfigData as JSON; callback receives every event of the engine.
    /// </summary>
    public static sdwan_base* sdwan_new(sbyte* config, sdwan_event_fn callback)
    {
        var handle = (IntPtr)Interlocked.Increment(ref lastHandle);
        engines[handle] = new Engine(JObject.Parse(ToString(config)), callback);
        return (sdwan_base*)handle;
    }

    public static void sdwan_free(sdwan_base* @base) => engines.TryRemove((IntPtr)@base, out _);

    public static int sdwan_set_device_info(sdwan_base* @base, sbyte* deviceInfo) => Set(@base, "device:info", ToString(deviceInfo));

    /// <summary>
    /// Blocks until sdwan_events_loop_stop.
    /// </summary>
    public static int sdwan_events_loop_run(sdwan_base* @base) => engines.TryGetValue((IntPtr)@base, out var engine) ? engine.Run() : -1;

    public static void sdwan_events_loop_stop(sdwan_base* @base, sdwan_logout_type_t logoutType, uint timeoutSecs)
    {
        if (engines.TryGetValue((IntPtr)@base, out var engine))
        {
            engine.Stop();
        }
    }

    public static int sdwan_network_changed(sdwan_base* @base) => engines.TryGetValue((IntPtr)@base, out var engine) ? engine.NetworkChanged() : -1;

    /// <summary>
    /// With no buffer, the size the value needs with its terminating zero; else the bytes written.
    /// 0 for a missing key, -1 for an unknown handle or a short buffer.
    /// </summary>
    public static int sdwan_property_get_string(sdwan_base* @base, sbyte* key, sbyte* buffer, int size)
    {
        if (!engines.TryGetValue((IntPtr)@base, out var engine))
        {
            return -1;
        }

        if (!engine.Properties.TryGetValue(ToString(key), out var value) || value == null)
        {
            return 0;
        }

        var bytes = Encoding.Default.GetBytes(value + "\0");
        if (buffer == null)
        {
            return bytes.Length;
        }

        if (size < bytes.Length)
        {
            return -1;
        }

        Marshal.Copy(bytes, 0, (IntPtr)buffer, bytes.Length);
        return bytes.Length;
    }

    public static int sdwan_start_auth(sdwan_base* @base, sbyte* authFlowId, sbyte* resourceId) => Set(@base, "auth:" + ToString(authFlowId), ToString(resourceId));

    public static int sdwan_resource_set_favorite(sdwan_base* @base, sbyte* resourceId, bool isFavorite) => Set(@base, "favorite:" + ToString(resourceId), isFavorite ? "1" : "0");

    public static int sdwan_set_machine_key(sdwan_base* @base, sbyte* machineKey) => Set(@base, "machine_key", ToString(machineKey));

    public static sdwan_full_tunnel_err_type sdwan_set_full_tunnel_mode(sdwan_base* @base, sbyte* remoteNetworkId, bool isEnabled, long durationSecs) =>
        (sdwan_full_tunnel_err_type)Set(@base, "full_tunnel:" + ToString(remoteNetworkId), isEnabled ? durationSecs.ToString() : "0");

    public static int sdwan_set_option(sdwan_base* @base, sdwan_option_t option, long value) => Set(@base, "option:" + (int)option, value.ToString());

    public static void* malloc(ulong size) => (void*)Marshal.AllocHGlobal((IntPtr)(long)size);

    public static void free(sbyte* buffer) => Marshal.FreeHGlobal((IntPtr)buffer);

    public static string ToString(sbyte* text) => Marshal.PtrToStringAnsi((IntPtr)text);

    public static void netdev_stop_tunneling(void* netdev)
    {
    }

    public static int WSACleanup() => 0;

    public static void PktMgr_Cleanup(_PktDeviceType deviceType)
    {
    }

    public static int PktMgr_ClearContextCache(_PktMgrCtx* pktMgr) => 0;

    private static int Set(sdwan_base* @base, string key, string value)
    {
        if (!engines.TryGetValue((IntPtr)@base, out var engine))
        {
            return -1;
        }

        engine.Properties[key] = value;
        return 0;
    }
}
