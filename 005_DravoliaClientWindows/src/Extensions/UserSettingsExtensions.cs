/*
 * Stores the network name as the tenant and saves the settings only when TenantValidator accepts
 * it. An invalid name is dropped silently and the old tenant stays.
 */
using Dravolia.Client.Common.ControllerNetwork.Validators;

namespace Dravolia.Client.Windows.Extensions
{
    public static class UserSettingsExtensions
    {
        public static void SaveValidNetwork(this UserSettings userSettings, string networkName)
        {
            var tenantValidator = new TenantValidator();
            if (tenantValidator.IsValid(networkName))
            {
                userSettings.Tenant = networkName;
                userSettings.Save();
            }
        }
    }
}
