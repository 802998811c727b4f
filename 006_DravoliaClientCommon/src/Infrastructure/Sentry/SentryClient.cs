using System;
using Sentry;

namespace Dravolia.Client.Common.Infrastructure.Sentry
{
    /// <summary>
    /// Reports errors to Sentry while IsEnabled is set. Without a DSN the SDK is never started
    /// and nothing is sent.
    /// </summary>
    public class SentryClient
    {
        private const string ProcessTagName = "process";
        private const string UserIdTagName = "userId";
        private const string DeviceIdTagName = "deviceId";
        private const string TenantTagName = "tenantSlug";

        private ISentryData sentryData;

        /// <summary>
        /// A single instance for the process.
        /// </summary>
        public static SentryClient Current { get; } = new SentryClient();

        /// <summary>
        /// Checked before capture and again in BeforeSend, so it can be switched at any time.
        /// </summary>
        public bool IsEnabled { get; set; }

        public void Init(ISentryData data, bool isEnabled)
        {
            sentryData = data;
            IsEnabled = isEnabled;
            // The data and flag are kept even without a DSN.
            if (string.IsNullOrEmpty(data.Dsn))
            {
                return;
            }

            // Returning null from BeforeSend drops the event, so clearing IsEnabled also stops
            // events the SDK captures on its own.
            SentrySdk.Init(options =>
            {
                options.Dsn = data.Dsn;
                options.AttachStacktrace = true;
                options.Environment = data.Environment;
                options.Release = data.Release;
                // Tags are read when an event is sent, so they follow the current settings.
                options.SetBeforeSend((sentryEvent, hint) => IsEnabled ? AddTags(sentryEvent) : null);
            });
        }

        public void SendException(Exception exception, string message = null)
        {
            // SentrySdk.IsEnabled stays false when Init returned early for lack of a DSN.
            if (!IsEnabled || !SentrySdk.IsEnabled)
            {
                return;
            }

            SentrySdk.CaptureException(exception, scope =>
            {
                if (message != null)
                {
                    scope.SetExtra("message", message);
                }
            });
        }

        public void SendMessageWithTag(string message, (string Key, string Value) tag, SentryLevel level)
        {
            if (!IsEnabled || !SentrySdk.IsEnabled)
            {
                return;
            }

            // A null tag value is sent as an empty string.
            SentrySdk.CaptureMessage(message, scope => scope.SetTag(tag.Key, tag.Value ?? string.Empty), level);
        }

        private SentryEvent AddTags(SentryEvent sentryEvent)
        {
            // The process tag is always set; the others only when they have text.
            sentryEvent.SetTag(ProcessTagName, sentryData.ProcessTag);
            SetTagIfAny(sentryEvent, UserIdTagName, sentryData.UserIdTag);
            SetTagIfAny(sentryEvent, TenantTagName, sentryData.TenantTag);
            SetTagIfAny(sentryEvent, DeviceIdTagName, sentryData.DeviceIdTag);
            return sentryEvent;
        }

        private static void SetTagIfAny(SentryEvent sentryEvent, string name, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                sentryEvent.SetTag(name, value);
            }
        }
    }
}
