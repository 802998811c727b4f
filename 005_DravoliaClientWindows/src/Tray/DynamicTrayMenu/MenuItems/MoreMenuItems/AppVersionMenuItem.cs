/*
 * Disabled, informational menu item that passes AppInfo's full version string to the base item, so
 * it is shown but cannot be clicked.
 */
using Dravolia.Client.Windows.Infrastructure;
using Dravolia.Client.Windows.Properties;

namespace Dravolia.Client.Windows.Tray.DynamicTrayMenu.MenuItems.MoreMenuItems
{
    public class AppVersionMenuItem : BaseMenuItem
    {
        public AppVersionMenuItem() : base("MenuItem-Troubleshoot-AppVersion", AppInfo.FullVersionString)
        {
            IsEnabled = false;
        }
    }
}
