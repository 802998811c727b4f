/*
 * Builds the connection section of the tray menu from the onboarding flag and the connection state
 * read when Build is called. Before onboarding is done, only the join-network item appears. After
 * it, a status item (only while online) comes before the connect item. A separator always closes
 * the section, so it holds two or three controls.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Dravolia.Client.Windows.Connection;
using Dravolia.Client.Windows.Tray.DynamicTrayMenu.MenuItems;

namespace Dravolia.Client.Windows.Tray.DynamicTrayMenu.Builders
{
    public class MenuItemsConnectionBuilder : IMenuItemsBuilder
    {
        private readonly IConnectionManager connectionManager;

        public MenuItemsConnectionBuilder(IConnectionManager connectionManager)
        {
            this.connectionManager = connectionManager;
        }

        public IEnumerable<Control> Build()
        {
            var items = new List<Control>();

            if (UserSettings.Default.IsOnboardingCompleted)
            {
                if (connectionManager.State == VisualConnectivityStatus.Online)
                {
                    items.Add(new ConnectionStatusMenuItem());
                }

                items.Add(new ConnectMenuItem());
            }
            else
            {
                items.Add(new JoinNetworkMenuItem());
            }

            items.Add(new System.Windows.Controls.Separator());

            return items;
        }
    }
}
