/*
 * Adds the additional-authentication item and its separator only while the authentication monitor
 * reports an authentication in progress.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Dravolia.Client.Windows.Services.Auth;
using Dravolia.Client.Windows.Tray.DynamicTrayMenu.MenuItems;

namespace Dravolia.Client.Windows.Tray.DynamicTrayMenu.Builders
{
    public class MenuItemsElevatedAccessBuilder : IMenuItemsBuilder
    {
        private readonly IAuthenticationMonitor authenticationMonitor;

        public MenuItemsElevatedAccessBuilder(IAuthenticationMonitor authenticationMonitor)
        {
            this.authenticationMonitor = authenticationMonitor;
        }

        public IEnumerable<Control> Build()
        {
            var items = new List<Control>();

            if (authenticationMonitor.AuthInProgress)
            {
                items.Add(new AdditionalAuthenticationMenuItem());
                items.Add(new System.Windows.Controls.Separator());
            }

            // Otherwise the list is empty, so this section adds neither an item nor a stray
            // separator to the menu.
            return items;
        }
    }
}
