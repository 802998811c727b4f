/*
 * Menu item with no command of its own; it only passes its two strings to the base item.
 */
using Dravolia.Client.Windows.Properties;

namespace Dravolia.Client.Windows.Tray.DynamicTrayMenu.MenuItems.MoreMenuItems
{
    public class TroubleshootMenuItem : BaseMenuItem
    {
        public TroubleshootMenuItem() : base("MenuItem-Troubleshoot", Properties.Resources.TrayMenu_Troubleshoot)
        {
        }
    }
}
