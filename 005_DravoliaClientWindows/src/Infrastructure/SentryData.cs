/*
 * Supplies Sentry error reporting with the DSN from config and with tags read on every property
 * access from user settings, the device id and AppInfo. UserIdTag is null when no user info is
 * stored.
 */
using System.Configuration;
using Dravolia.Client.Common.Infrastructure.Sentry;
using Dravolia.Client.Common.Windows.DeviceDetails;

namespace Dravolia.Client.Windows.Infrastructure
{
    public class SentryData : ISentryData
    {
        public string Dsn => ConfigurationManager.AppSettings["SENTRY_DSN"];
        public string UserIdTag => UserSettings.Default.UserInfo?.Id;
        public string TenantTag => UserSettings.Default.Tenant;
        public string DeviceIdTag => ComputerIdProvider.Instance.TryGetId();
        public string ProcessTag => "Client";
        public string Environment => AppInfo.Environment;
        public string Release => AppInfo.GetVersion();
    }
}
