/*
 * Builds the top-level More submenu followed by a separator. The submenu groups network,
 * start-at-login, help, troubleshooting and legal items. UserSettings is read afresh on each Build
 * call, so the choice of network item follows the current setting.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Dravolia.Client.Windows.Tray.DynamicTrayMenu.MenuItems;
using MoreMenuItems = Dravolia.Client.Windows.Tray.DynamicTrayMenu.MenuItems.MoreMenuItems;
using StringResources = Dravolia.Client.Windows.Properties.Resources;

namespace Dravolia.Client.Windows.Tray.DynamicTrayMenu.Builders
{
    public class MenuItemsMoreBuilder : IMenuItemsBuilder
    {
        private readonly IMenuItemsBuilder troubleshootBuilder;

        /// <summary>
        /// Takes the concrete troubleshoot builder but uses it only through
        /// IMenuItemsBuilder.Build.
        /// </summary>
        public MenuItemsMoreBuilder(MenuItemsTroubleshootBuilder troubleshootBuilder)
        {
            this.troubleshootBuilder = troubleshootBuilder;
        }

        public IEnumerable<Control> Build()
        {
            return new List<Control>
            {
                GetMoreMenuItem(),
                new Separator()
            };
        }

        private MenuItem GetMoreMenuItem()
        {
            MoreMenuItems.MoreMenuItem moreMenuItem = new MoreMenuItems.MoreMenuItem();
            
            // Once onboarding is completed the submenu offers to change the network; before that
            // it offers to create one.
            if(UserSettings.Default.IsOnboardingCompleted)
            {
                moreMenuItem.Items.Add(new ChangeNetworkMenuItem());
            }
            else
            {
                moreMenuItem.Items.Add(new MoreMenuItems.CreateNetworkMenuItem());
            }
            
            moreMenuItem.Items.Add(new Separator());

            moreMenuItem.Items.Add(new StartAtLoginMenuItem());

            moreMenuItem.Items.Add(new Separator());

            moreMenuItem.Items.Add(new MoreMenuItems.HowItWorksMenuItem());
            moreMenuItem.Items.Add(new MoreMenuItems.DocumentationMenuItem());
            
            moreMenuItem.Items.Add(new Separator());
            
            // The troubleshoot builder's output, its submenu and trailing separator, is nested
            // inside More rather than added at the tray menu's top level, and it sits between the
            // help group and the legal items.
            foreach (Control item in troubleshootBuilder.Build())
            {
                moreMenuItem.Items.Add(item);
            }

            // The legal and attribution items close the submenu, with no separator after them.
            moreMenuItem.Items.Add(new MoreMenuItems.CopyrightMenuItem());
            moreMenuItem.Items.Add(new MoreMenuItems.TermsOfServiceMenuItem());
            moreMenuItem.Items.Add(new MoreMenuItems.PrivacyPolicyMenuItem());
            moreMenuItem.Items.Add(new MoreMenuItems.OpenSourceAttributionsMenuItem());
            
            return moreMenuItem;
        }
    }
}
