/*
 * Supplies the values passed to SentryClient.Init: the DSN from app settings, tags from user
 * settings and the computer id, and environment and release from ServiceData. Every property is
 * re-read on each access, so later settings changes are reflected.
 */
using System.Configuration;
using Dravolia.Client.Common.Infrastructure.Sentry;
using Dravolia.Client.Common.Windows.DeviceDetails;

namespace Dravolia.Client.WinService
{
    public class ServiceSentryData : ISentryData
    {
        public string Dsn => ConfigurationManager.AppSettings["SENTRY_DSN"];

        /// <summary>
        /// Null while no UserInfo has been saved.
        /// </summary>
        public string UserIdTag => UserSettings.Default.UserInfo?.Id;

        public string TenantTag => UserSettings.Default.Tenant;

        public string DeviceIdTag => ComputerIdProvider.Instance.TryGetId();

        public string ProcessTag => "WinService";

        public string Environment => ServiceData.Environment;

        public string Release => ServiceData.Version;
    }
}
