/*
 * Wraps the Sentry SDK for error reporting. Init reads the DSN and environment from app settings
 * and sets the process and device tags, but only when a DSN is configured. UpdateScope adds the
 * tenant and user tags once the command line is parsed. SendMessage and SendException are used by
 * the update flow to report failures.
 */
using System;
using System.Configuration;
using System.Reflection;
using Sentry;
using Dravolia.Client.Common.Windows.DeviceDetails;

namespace Dravolia.Client.Updater
{
    internal class SentryClient
    {
        /// <summary>
        /// Read once, when the class is first used; an empty or missing DSN skips SDK setup in
        /// Init.
        /// </summary>
        static string sentryDsn = ConfigurationManager.AppSettings["SENTRY_DSN"];
        static string environment = ConfigurationManager.AppSettings["Environment"];

        private const string ProcessTagName = "process";
        private const string UserIdTagName = "userId";
        private const string DeviceIdTagName = "deviceId";
        private const string TenantTagName = "tenantSlug";

        internal static void Init()
        {
            if (!string.IsNullOrEmpty(sentryDsn))
            {
                SentrySdk.Init(options =>
                {
                    options.Dsn = sentryDsn;
                    options.AttachStacktrace = true;
                    // With default PII enabled, user-identifying data such as the userId tag set
                    // later goes out with events.
                    options.SendDefaultPii = true;
                    // The release is the executing assembly's version, so events can be grouped
                    // per updater build.
                    options.Release = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                    options.Environment = environment;
                });

                SentrySdk.ConfigureScope(scope =>
                {
                    scope.SetTag(ProcessTagName, "Updater");
                    // TryGetId suggests the id can be absent; the tag is set with whatever value
                    // it returns.
                    scope.SetTag(DeviceIdTagName, ComputerIdProvider.Instance.TryGetId());
                });
            }
        }

        internal static void UpdateScope(string tenantSlug, string userId)
        {
            SentrySdk.ConfigureScope(scope =>
            {
                // Called after argument parsing, so events raised before then carry no tenant or
                // user tag.
                scope.SetTag(TenantTagName, tenantSlug); 
                scope.SetTag(UserIdTagName, userId);
            });
        }

        public static void SendMessage(string message)
        {
            // Every message sent through here is recorded at Fatal level.
            SentrySdk.CaptureMessage(message, SentryLevel.Fatal);
        }

        public static void SendException(Exception exception)
        {
            SentrySdk.CaptureException(exception);
        }
    }
}
