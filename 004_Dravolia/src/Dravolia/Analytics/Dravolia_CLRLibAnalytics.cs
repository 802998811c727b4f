/*
 * Holds a native analytics handle and forwards string settings to it. Each setter converts its
 * argument to a UTF-8 buffer in a ConversionContext and passes the handle and buffer to the
 * matching Module1 native call. Dispose hands the handle to analytics_free. The three config
 * classes are plain field holders with no logic.
 */
using System;
using System.Security;
using Dravolia.Client.Shared;

namespace Dravolia.Analytics
{
    public class AnalyticsPlatformConfig
    {
        public string AppVersion;
        public string SdwanVersion;
        public string OsName;
        public string OsVersion;
        public string Manufacturer;
    }

    public class AnalyticsBackendConfig
    {
        public string Url;
        public ulong EventsBufferSize;
        public ulong EventsBufferingTime;
        public ulong MaxEventsPerCall;
    }

    public class AnalyticsDeviceInfo
    {
        public string DeviceId;
        public string DeviceName;
    }

    public class AnalyticsWrapper : IAnalyticsWrapper, IDisposable
    {
        /// <summary>
        /// Native handle. Every setter returns without effect while it is null. Dispose(false) also
        /// returns early, without freeing it.
        /// </summary>
        unsafe private analytics_t* analytics = null;

        public unsafe virtual void SetAnalyticsUrl(string url)
        {
            if (analytics == null)
            {
                return;
            }

            // The UTF-8 buffer belongs to the ConversionContext, so the native call must run
            // inside this using block, before the context releases its memory.
            using (ConversionContext convHelper = new ConversionContext())
            {
                sbyte* urlData = convHelper.StrToUTF8(url);
                Module1.analytics_set_url(analytics, urlData);
            }

            GC.KeepAlive(this);
        }

        public unsafe virtual void SetAnalyticsAuthToken(string token)
        {
            if (analytics == null)
            {
                return;
            }

            using (ConversionContext convHelper = new ConversionContext())
            {
                sbyte* tokenData = convHelper.StrToUTF8(token);
                Module1.analytics_set_auth_token(analytics, tokenData);
            }

            GC.KeepAlive(this);
        }

        protected unsafe virtual void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            if (analytics == null)
            {
                return;
            }

            Module1.analytics_free(analytics);
            // Nulling the handle after analytics_free makes a second Dispose return early instead
            // of freeing the same handle again.
            analytics = null;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }

        unsafe private void FreeAnalytics()
        {
            if (analytics == null)
            {
                return;
            }

            Module1.analytics_free(analytics);
            analytics = null;
        }
    }
}
