/*
 * Assembles the ConnectionConfig sent to the background service from the saved user settings,
 * first turning the stored controller URL and tenant into the final controller address. Settings
 * are read again on each Build call, so edits take effect at the next connection.
 */
using Dravolia.Client.Common.ControllerNetwork;
using Dravolia.Client.Common.PipeService.Contracts;

namespace Dravolia.Client.Windows.Connection
{
    public class ConnectionConfigBuilder : IConnectionConfigBuilder
    {
        public ConnectionConfig Build()
        {
            var controllerUrl = new NetworkControllerModel(UserSettings.Default.ControllerUrl, UserSettings.Default.Tenant).GenerateControllerUrl();

            return BuildInternal(controllerUrl, UserSettings.Default.Tenant);
        }

        private ConnectionConfig BuildInternal(System.Uri controllerUrl, string tenant)
        {
            return new ConnectionConfig
            {
                ControllerUrl = controllerUrl.ToString(),
                Tenant = tenant,
                EnableDebugLogging = UserSettings.Default.DebugLogsEnabled,
                ShareCrashReportsEnabled = UserSettings.Default.ShareCrashReportsEnabled
            };
        }
    }
}
