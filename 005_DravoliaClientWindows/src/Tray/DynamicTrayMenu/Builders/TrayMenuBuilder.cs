/*
 * Composes the whole tray menu by joining the output of six section builders in a fixed order.
 */
using GalaSoft.MvvmLight.Ioc;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Dravolia.Client.Windows.Tray.DynamicTrayMenu.Builders
{
    public class TrayMenuBuilder : IMenuItemsBuilder
    {
        private readonly List<IMenuItemsBuilder> builders = new List<IMenuItemsBuilder>();
        public TrayMenuBuilder()
        {
            // All builders are resolved from SimpleIoc here, so each must be registered before
            // this constructor runs; the order they are added is the order they appear on screen.
            builders.Add(SimpleIoc.Default.GetInstance<MenuItemsMoreBuilder>());
            builders.Add(SimpleIoc.Default.GetInstance<MenuItemsResourcesBuilder>());
            builders.Add(SimpleIoc.Default.GetInstance<MenuItemsConnectionBuilder>());
            builders.Add(SimpleIoc.Default.GetInstance<MenuItemsElevatedAccessBuilder>());
            builders.Add(SimpleIoc.Default.GetInstance<MenutemsUpdateBuilder>());
            builders.Add(SimpleIoc.Default.GetInstance<MenuItemsFooterBuilder>());
        }

        public IEnumerable<Control> Build()
        {
            List<Control> items = new List<Control>();
            foreach (var builder in builders)
            {
                // Each Build call asks every section builder again, so the menu reflects the
                // current state.
                items.AddRange(builder.Build());
            }
            return items;
        }
    }
}
