/*
 * Turns the connection's resource list into tray items: a count header, one item per resource in
 * sorted order, and a closing separator.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Dravolia.Client.Common.Data.SD;
using Dravolia.Client.Windows.Connection.Resources;
using Dravolia.Client.Windows.Tray.DynamicTrayMenu.MenuItems;
using Dravolia.Client.Windows.Tray.DynamicTrayMenu.MenuItems.ResourceMenuItems;
using StringResources = Dravolia.Client.Windows.Properties.Resources;

namespace Dravolia.Client.Windows.Tray.DynamicTrayMenu.Builders
{
    public class MenuItemsResourcesBuilder : IMenuItemsBuilder
    {
        private readonly IConnectionResources connetionResources;

        public MenuItemsResourcesBuilder(IConnectionResources connetionResources)
        {
            this.connetionResources = connetionResources;
        }

        public IEnumerable<Control> Build()
        {
            // A null list yields nothing at all, not even the count item or the separator, while
            // an empty list still shows a count of zero.
            if (connetionResources.Resources is null)
            {
                return Enumerable.Empty<Control>();
            }

            var resourcesCount = connetionResources.Resources.Count();
            var menuItems = new List<Control>(resourcesCount)
            {
                new ResourcesCountMenuItem(resourcesCount)
            };


            if (resourcesCount > 0)
            {
                menuItems.AddRange(GetResources());
            }

            menuItems.Add(new Separator());
            return menuItems;
        }

        private IEnumerable<ResourceMenuItem> GetResources()
        {
            var resources = new List<ResourceViewModel>();
            foreach (var resource in connetionResources.Resources)
            {
                resources.Add(new ResourceViewModel(resource));
            }
            
            // Resources with names come before those with blank names, because false sorts before
            // true; within each group they sort by name, then by address, so names b, blank, a
            // come out as a, b, blank. Select is lazy, so the menu items are created when AddRange
            // enumerates them.
            return resources.OrderBy(x=>string.IsNullOrWhiteSpace(x.Name)).ThenBy(x=>x.Name).ThenBy(x=>x.Address).Select(x=> new ResourceMenuItem(x));
        }
    }
}
