/*
 * Menu item for the More entry with no command of its own.
 */
using Dravolia.Client.Windows.Properties;

namespace Dravolia.Client.Windows.Tray.DynamicTrayMenu.MenuItems.MoreMenuItems
{
    public class MoreMenuItem : BaseMenuItem
    {
        public MoreMenuItem() : base("MenuItem-More", Properties.Resources.TrayMenu_More)
        {
        }
    }
}
