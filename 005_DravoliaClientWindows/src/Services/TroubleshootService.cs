/*
 * Prepares a support request in three steps: it opens the log folder in the shell, waits briefly,
 * then starts a mailto URI. The subject names the tenant, and the body lists the client, OS, app
 * version, controller, tenant, device id and connection state.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Common.Infrastructure.Logs.NLog;
using Dravolia.Client.Common.Windows.DeviceDetails;
using Dravolia.Client.Windows.Connection;
using Dravolia.Client.Windows.Infrastructure;
using Environment = System.Environment;

namespace Dravolia.Client.Windows.Services
{
    public class TroubleshootService
    {
        private readonly IConnectionManager connectionManager;

        public TroubleshootService(IConnectionManager connectionManager)
        {
            this.connectionManager = connectionManager;
        }

        public async Task SendLogsToDevelopers()
        {
            // A percent-encoded CRLF, used to break lines inside the mailto body.
            string newLine = "%0D%0A";
            var emailReceiver = "support@vendor.example";
            var emailSubject = $"Dravolia support logs for {UserSettings.Default.Tenant}";
            // Only the controller URL and tenant values are passed through EscapeDataString; the
            // assembled body is appended to the URI as it stands.
            var emailBody = $@"Client: Windows, {newLine}" +
                            $"OS Version: {Environment.OSVersion}, {newLine}" +
                            $"Version: {AppInfo.GetVersion()}, {newLine}" +
                            $"Controller: {Uri.EscapeDataString(UserSettings.Default.ControllerUrl)}, {newLine}" +
                            $"Tenant: {Uri.EscapeDataString(UserSettings.Default.Tenant)}, {newLine}" +
                            $"Device: {ComputerIdProvider.Instance.TryGetId()}, {newLine}" +
                            $"State: {connectionManager.State}";

            // A missing log folder is only logged, and the email is still started afterwards.
            OpenLogsFolder();
            // The 300 ms pause separates opening the folder from starting the mail client.
            await Task.Delay(300);
            Process.Start("mailto:" + emailReceiver + "?subject=" + Uri.EscapeDataString(emailSubject) + "&body=" + emailBody);
        }

        private void OpenLogsFolder()
        {
            var logsFolder = NLogManager.Current.GetLogsFolder();
            if (!Directory.Exists(logsFolder))
            {
                Log.Error("Log folder not found");
                return;
            }

            Process.Start(logsFolder);
        }
    }
}
