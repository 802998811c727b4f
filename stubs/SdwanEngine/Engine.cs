// Stands in for one instance of the network engine behind Module1. A plain stand-in, not an engine:
// what it reports follows from the config it was given. Its loop runs on the caller's thread until
// stopped and then reports Idle.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Newtonsoft.Json.Linq;

internal sealed unsafe class Engine
{
    private readonly JObject config;
    private readonly sdwan_event_fn callback;
    private readonly ManualResetEventSlim stopped = new ManualResetEventSlim();
    private sdwan_state_t state;

    public Engine(JObject config, sdwan_event_fn callback)
    {
        this.config = config;
        this.callback = callback;
    }

    /// <summary>
    /// What sdwan_property_get_string answers, and what the setters of Module1 record.
    /// </summary>
    public ConcurrentDictionary<string, string> Properties { get; } = new ConcurrentDictionary<string, string>();

    /// <summary>
    /// Connecting; with a tenant: Authenticating, an OAuth start whose URL is built from the
    /// controller URL, tenant, device id and redirect URL, the OAuth finish, an SD update with the
    /// user and resources of sd.json in the storage folder if present, and Ready; without one: Error.
    /// </summary>
    public int Run()
    {
        var controller = (string)config.SelectToken("Controller.Url");
        var auth = config.SelectToken("Controller.Auth");
        Report(sdwan_state_t.SDWAN_STATE_CONNECTING);
        Log(6, "Connecting to " + controller);
        if (string.IsNullOrEmpty((string)auth?["Tenant"]))
        {
            Log(3, "No tenant to sign in to");
            Report(sdwan_state_t.SDWAN_STATE_ERROR);
        }
        else
        {
            Report(sdwan_state_t.SDWAN_STATE_AUTHENTICATING);
            Emit(sdwan_event_t.SDWAN_EVENT_OAUTH_STARTED, 0, 0, $"{controller.TrimEnd('/')}/oauth/authorize?tenant={Escape(auth["Tenant"])}" +
                $"&device_id={Escape(auth["DeviceId"])}&redirect_uri={Escape(auth["RedirectUrl"])}");
            Emit(sdwan_event_t.SDWAN_EVENT_OAUTH_FINISHED, 0, 0, null);
            var sdFile = Path.Combine((string)config.SelectToken("SdwanConfig.Storage") ?? "", "sd.json");
            if (File.Exists(sdFile))
            {
                var sd = File.ReadAllText(sdFile);
                Properties["controller:DAT:uid"] = (string)JObject.Parse(sd).SelectToken("User.Id");
                Emit(sdwan_event_t.SDWAN_EVENT_SD_UPDATE, 0, 0, sd);
            }
            Report(sdwan_state_t.SDWAN_STATE_READY);
        }

        stopped.Wait();
        Log(6, "Events loop stopped");
        Report(sdwan_state_t.SDWAN_STATE_IDLE);
        return 0;
    }

    public void Stop() => stopped.Set();

    /// <summary>
    /// A ready engine reconnects; in any other state the change is refused with -1.
    /// </summary>
    public int NetworkChanged()
    {
        if (state != sdwan_state_t.SDWAN_STATE_READY)
        {
            return -1;
        }

        Report(sdwan_state_t.SDWAN_STATE_RECONNECTING);
        Report(sdwan_state_t.SDWAN_STATE_READY);
        return 0;
    }

    private static string Escape(JToken value) => Uri.EscapeDataString((string)value ?? "");

    private void Report(sdwan_state_t newState)
    {
        state = newState;
        Emit(sdwan_event_t.SDWAN_EVENT_STATE, (long)newState);
    }

    /// <summary>
    /// Lines above the config's log level (0 emerg .. 7 debug) are not sent.
    /// </summary>
    private void Log(int level, string text)
    {
        if (level <= ((int?)config.SelectToken("SdwanConfig.LogLevel") ?? 0))
        {
            Emit(sdwan_event_t.SDWAN_EVENT_LOG, level, 0, text);
        }
    }

    private void Emit(sdwan_event_t type, long a, long b = 0, string text = null)
    {
        var native = Marshal.StringToHGlobalAnsi(text);
        try
        {
            callback(type, a, b, (sbyte*)native);
        }
        finally
        {
            Marshal.FreeHGlobal(native);
        }
    }
}
