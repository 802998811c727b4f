/*
 * Adds the update menu entry and its separator only while the update service reports that updates
 * are available; otherwise it returns an empty list and adds nothing to the tray menu.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Dravolia.Client.Windows.Tray.DynamicTrayMenu.MenuItems;
using Dravolia.Client.Windows.Tray.DynamicTrayMenu.MenuItems.MoreMenuItems;
using Dravolia.Client.Windows.Update;

namespace Dravolia.Client.Windows.Tray.DynamicTrayMenu.Builders
{
    public class MenutemsUpdateBuilder: IMenuItemsBuilder
    {
        private readonly IUpdateService updateService;

        public MenutemsUpdateBuilder(IUpdateService updateService)
        {
            this.updateService = updateService;
        }

        public IEnumerable<Control> Build()
        {
            List<Control> items = new List<Control>();
            // Checked on every Build, so the entry appears or disappears as availability changes.
            if (updateService.UpdatesAvailable)
            {
                items.Add(new VersionUpdateMenuItem());
                items.Add(new Separator());
            }

            return items;
        }
    }
}
