/*
 * Holds configuration helpers and data shapes for an SDWAN engine, the delegate types for its
 * callbacks, and SdwanRunner, which hosts an IClient. RunAsync starts client.Run on its own STA
 * thread and keeps the resulting task. Stop calls client.Stop and then waits for that task.
 * SetDeviceInfo and NetworkChange pass through to the client under the same lock as starting and
 * stopping. Property reads go to the client without that lock. Config derives the per-app storage
 * folder, the numeric log level and the log file path that a SdwanConfigData can be filled from.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json.Linq;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Common.Infrastructure.Logs.NLog;
using Dravolia.Client.Common.Sdwan.Data;
using Dravolia.Client.Common.Windows.DeviceDetails;
using Log = Dravolia.Client.Common.Infrastructure.Logs.Log;

namespace Dravolia.Client.Common.Sdwan;

public class Callbacks
{
    public TokenDelegate TokenDelegate { get; set; }

    public StateChangeDelegate StateChangeDelegate { get; set; }

    public LogDelegate LogDelegate { get; set; }

    public NotifyDelegate NotifyDelegate { get; set; }
}

public class Config
{
    /// <summary>
    /// This is the process's friendly name without its extension, for example "App.exe" becomes
    /// "App", so each host program gets its own folder.
    /// </summary>
    private static readonly string AppName = Path.GetFileNameWithoutExtension(AppDomain.CurrentDomain.FriendlyName);

    public static string GetSdwanStorageFolder()
    {
        return GetAppSpecialFolder(Path.Combine(AppName, "sdwan"));
    }

    private static string GetAppSpecialFolder(string subFolder)
    {
        // CreateDirectory also returns the folder when it already exists, so callers always get an
        // existing full path such as LocalApplicationData\App\sdwan.
        return Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), subFolder)).FullName;
    }

    public static int GetSdwanLogLevelNumber(bool isDebugEnabled)
    {
        // Debug mode gives 7 and otherwise 3, because the enum values are sent as plain numbers.
        return (int)(isDebugEnabled ? SdwanLogLevel.Debug : SdwanLogLevel.Error);
    }

    public static string GetSdwanLogFile()
    {
        return NLogManager.Current.GetLogsFileName();
    }
}

public class ConfigData
{
    public ControllerData Controller { get; set; }
    public SdwanConfigData SdwanConfig { get; set; }
}

public class ControllerData
{
    public string Mode { get; set; }
    public Uri Url { get; set; }
    public AuthData Auth { get; set; }
    public string AppVersion { get; set; }
}

public class AuthData
{
    public string DeviceId { get; set; }
    public string Tenant { get; set; }
    public string Response { get; set; }
    public string RedirectUrl { get; set; }
}

public class SdwanConfigData
{
    public int LogLevel { get; set; }

    public int LogLevelConsole { get; set; }

    public string LogFile { get; set; }
    public string Storage { get; set; }
}

public delegate void StateChangeDelegate(SdwanState state);

public delegate void LogDelegate(SdwanLogLevel logLevel, string msg);

/// <summary>
/// Lower numbers are more severe, and None (-1) sits below Emergency.
/// </summary>
public enum SdwanLogLevel
{
    None = -1,
    Emergency = 0,
    Alert = 1,
    Critical = 2,
    Error = 3,
    Warning = 4,
    Notice = 5,
    Info = 6,
    Debug = 7
}

public delegate void NotifyDelegate(SdwanNotificationType notificationType, ulong optional);

public delegate TokenResponseData TokenDelegate(OauthArgs args);

public class NetworkChangeException : Exception
{
    public NetworkChangeException(string message) : base(message)
    {
    }
}

public class SdwanRunner
{
    private readonly IClient client;
    private readonly object sync = new();
    /// <summary>
    /// This is the task of the most recent run; Stop clears it only after the task finishes within
    /// the timeout.
    /// </summary>
    private Task<int> sdwanTask;

    public SdwanRunner(IClient client)
    {
        this.client = client;
    }

    /// <summary>
    /// Runs as RunAsync does and waits for it, so the lock is not held while the engine runs and
    /// Stop can signal it.
    /// </summary>
    public int Run(Common.Data.Callback.Callbacks callbacks)
    {
        return RunAsync(callbacks).GetAwaiter().GetResult();
    }

    public Task<int> RunAsync(Common.Data.Callback.Callbacks callbacks)
    {
        lock (sync)
        {
            Log.Info("SdwanRunner Starting sdwan with callbacks");
            // client.Run is handed the callbacks on a new thread, so this returns at once and
            // releases sync.
            sdwanTask = StartSTATask<Common.Data.Callback.Callbacks, int>(client.Run, callbacks);
            return sdwanTask;
        }
    }

    public void Stop(int secondsInterval = 10)
    {
        lock (sync)
        {
            // The engine is signalled before the wait, otherwise the wait would last for the whole
            // run.
            client.Stop();
            // Any negative value waits without limit. With 0, Stop only checks whether the run has
            // already ended. With 10, it waits up to ten seconds.
            var timeout = secondsInterval < 0 ? Timeout.InfiniteTimeSpan : TimeSpan.FromSeconds(secondsInterval);
            // After a timeout the task stays stored. sync stays held for the whole wait, so
            // SetDeviceInfo and NetworkChange block until it ends.
            if (sdwanTask != null && sdwanTask.Wait(timeout))
            {
                sdwanTask.Dispose();
                sdwanTask = null;
            }

            Log.Info("SdwanRunner sdwan stopped");
        }
    }

    public bool SetDeviceInfo(DeviceInfo deviceInfo)
    {
        lock (sync)
        {
            return client.SetDeviceInfo(deviceInfo);
        }
    }

    public void NetworkChange()
    {
        lock (sync)
        {
            client.NetworkChange();
        }
    }

    public string GetUserId()
    {
        // This reads a fixed engine property and, like GetSdwanProperty, skips sync, so it still
        // answers while Stop is waiting.
        return client.GetSdwanProperty("controller:DAT:uid");
    }

    /// <summary>
    /// The task fails with the engine's exception; the thread itself ends normally.
    /// </summary>
    private static Task<T> StartSTATask<TArg, T>(Func<TArg, T> func, TArg argument)
    {
        var tcs = new TaskCompletionSource<T>();
        var thread = new Thread(() =>
        {
            try
            {
                // The engine's return code becomes the task result, and the thread ends when func
                // returns.
                tcs.SetResult(func.Invoke(argument));
            }
            catch (Exception e)
            {
                tcs.SetException(e);
            }
        });
        // The apartment state must be set before Start. The thread is not a background thread, so
        // a running engine keeps the process alive.
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        return tcs.Task;
    }

    public string GetSdwanProperty(string property)
    {
        return client.GetSdwanProperty(property);
    }
}
