/*
 * Exposes a native broker library to managed callers through IExtensionBrokerWrapper, turning
 * strings, host lists, SD data and browser values into native arguments and native results back
 * into managed values. String arguments are converted through a ConversionContext whose using
 * block lasts until the native call returns, so whatever it holds is released only afterwards.
 * Callbacks and the logger sit in static fields, so one set is shared by every wrapper instance in
 * the process.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Dravolia.Client.Shared;
using Dravolia.Client.Common.Data.BrowserExtension;
using Dravolia.Client.Common.Data.SD;

namespace Dravolia.ExtensionBroker
{
    public class ReadingLoopCallbacks
    {
        public Action<string> OnNewMessage;
        public Action OnEndOfReadingLoop;
        public Action<string> OnError;
    }

    public class BrokerUpdateCallbacks
    {
        public Action<BrowserExtensionInfo> UpdateExtensionInfo;
        public Action<BrowserDlpEvent> SendDlpEvent;
    }

    public delegate void LoggerDelegate(Dravolia.Client.Common.Infrastructure.Logs.ClientLogLevel logLevel, string message);

    /// <summary>
    /// Values run 0 to 3 in declaration order and CreateManifest casts them straight to
    /// broker_browser_t, so reordering or inserting members changes the number the native side
    /// receives.
    /// </summary>
    public enum BrokerBrowser
    {
        Unknown = 0,
        Arc,
        Chrome,
        Edge,
    };

    public interface IExtensionBrokerWrapper
    {
        void StartReadingLoop(ReadingLoopCallbacks readingLoopCallbacks);

        /// <summary>
        /// U1 marshals the bool as a single byte.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool StopReadingLoop();

        void SetCustomLogger(LoggerDelegate loggerDelegate);

        [return: MarshalAs(UnmanagedType.U1)]
        bool Register(string appVersion, string sdwanVersion, string networkName, string networkSlug);

        void SetUpdateCallbacks(BrokerUpdateCallbacks brokerUpdateCallbacks);

        [return: MarshalAs(UnmanagedType.U1)]
        bool ApplyLocalProxyConfig(IEnumerable<string> hosts, string secret, UInt16 port);

        [return: MarshalAs(UnmanagedType.U1)]
        bool UpdateSdData(SDData sd);

        string CreateManifest(BrokerBrowser browser, string executablePath);
    }

    public partial class ExtensionBrokerWrapper : IExtensionBrokerWrapper
    {
        internal static LoggerDelegate loggerDelegate;
        internal static ReadingLoopCallbacks readingLoopCallbacks;
        internal static BrokerUpdateCallbacks brokerUpdateCallbacks;

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool StopReadingLoop()
        {
            Boolean result = Module1.broker_stop_reading_loop();
            // KeepAlive holds this instance reachable until the native call has returned.
            GC.KeepAlive(this);
            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool Register(string appVersion, string sdwanVersion, string networkName, string networkSlug)
        {
            using (var ctxStr = new ConversionContext())
            {
                Boolean result = Module1.broker_register(ctxStr.StrToUTF8(appVersion), ctxStr.StrToUTF8(sdwanVersion), ctxStr.StrToUTF8(networkName), ctxStr.StrToUTF8(networkSlug));
                GC.KeepAlive(this);
                return result;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool ApplyLocalProxyConfig(IEnumerable<string> hosts, string secret, UInt16 port)
        {
            // The vector is created before the context and filled in the order hosts enumerates;
            // an empty sequence still passes an empty vector, and a null hosts throws
            // NullReferenceException at the foreach.
            var vecHosts = Module1.broker_string_vector_new();

            using (var ctxStr = new ConversionContext())
            {
                foreach (var host in hosts)
                {
                    Module1.broker_string_vector_push_back(vecHosts, ctxStr.StrToUTF8(host));
                }

                Boolean result = Module1.broker_apply_proxy_config(vecHosts, ctxStr.StrToUTF8(secret), port);
                GC.KeepAlive(this);
                return result;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool UpdateSdData(SDData sd)
        {
            // createBrokerSdData turns sd into its native form inline; no ConversionContext is
            // used on this path.
            Boolean result = Module1.broker_update_sd(Module1.createBrokerSdData(sd));
            GC.KeepAlive(this);
            return result;
        }

        public virtual unsafe string CreateManifest(BrokerBrowser browser, string executablePath)
        {
            using (var ctxStr = new ConversionContext())
            {
                var path = ctxStr.StrToUTF8(executablePath);
                var resStr = Module1.broker_create_manifest((broker_browser_t)browser, path);
                // The native result is copied into a managed string while ctxStr is still open,
                // before the using block disposes it.
                string result = Module1.ToString(resStr);
                GC.KeepAlive(this);
                return result;
            }
        }
    }
}
