/*
 * Builds the Troubleshoot submenu with a separator after it. The submenu lists version info and a
 * copy-version action, then crash reports, logs and sharing with developers.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Dravolia.Client.Windows.Tray.DynamicTrayMenu.MenuItems;
using Dravolia.Client.Windows.Tray.DynamicTrayMenu.MenuItems.MoreMenuItems;
using StringResources = Dravolia.Client.Windows.Properties.Resources;

namespace Dravolia.Client.Windows.Tray.DynamicTrayMenu.Builders
{
    public class MenuItemsTroubleshootBuilder: IMenuItemsBuilder
    {
        public IEnumerable<Control> Build()
        {
            return new List<Control>()
            {
                GetTroubleshootItem(),
                new Separator()
            };
        }

        private TroubleshootMenuItem GetTroubleshootItem()
        {
            // The collection initializer adds to the new menu item's existing Items collection
            // rather than replacing it.
            return new TroubleshootMenuItem()
            {
                Items =
                {
                    new AppVersionMenuItem(),
                    new CopyVersionMenuItem(),
                    new Separator(),
                    new CrashReportsMenuItem(),
                    new LogsMenuItem(),
                    new ShareWithDevMenuItem()
                }
            };
        }
    }
}
