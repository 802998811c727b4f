/*
 * Builds the body of the notification shown when the network name cannot be resolved. It inserts
 * the host of the controller URL, generated from the saved controller URL and tenant, into a
 * resource format string.
 */
using System;
using System.Windows;
using Dravolia.Client.Common.ControllerNetwork;
using Dravolia.Client.Windows.Properties;

namespace Dravolia.Client.Windows.Notifications.TrayBalloons.PreconnectionChecks
{
    public class UnableToResolveNetworkNameNotificationViewModel : PreconnectionCheckNotificationBaseViewModel
    {
        public UnableToResolveNetworkNameNotificationViewModel()
        {
            var controllerNetwork = new NetworkControllerModel(UserSettings.Default.ControllerUrl,
                UserSettings.Default.Tenant);
            Uri controllerUrl = controllerNetwork.GenerateControllerUrl();
            // The text is computed once in the constructor, so later changes to the settings do
            // not alter it.
            NotificationBodyText =
                string.Format(Resources.UnableToResolveNetworkNotification_Body, controllerUrl.Host);
        }

        public string NotificationBodyText { get; private set; }
    }
}
