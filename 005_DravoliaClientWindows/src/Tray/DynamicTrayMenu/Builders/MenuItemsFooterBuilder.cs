/*
 * Supplies the menu's closing section: a fresh list holding only the quit item, built anew on each
 * call.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Dravolia.Client.Windows.Tray.DynamicTrayMenu.MenuItems;

namespace Dravolia.Client.Windows.Tray.DynamicTrayMenu.Builders
{
    public class MenuItemsFooterBuilder : IMenuItemsBuilder
    {
        public IEnumerable<Control> Build()
        {
            return new List<Control>
            {
                new QuitMenuItem()
            };
        }
    }
}
