/*
 * Read-only error-reporting settings: a DSN, user, tenant, device and process tags, environment
 * and release.
 */
namespace Dravolia.Client.Common.Infrastructure.Sentry
{
    public interface ISentryData
    {
        string Dsn { get; }
        
        string UserIdTag { get; } 
        string TenantTag { get; } 
        string DeviceIdTag { get; } 
        string ProcessTag { get; } 
        
        string Environment { get; }
        string Release { get; }
    }
}
