/*
 * Menu item that opens a sign-up page in the browser, with the page's address built from the saved
 * controller URL.
 */
using System;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Common.Infrastructure.UriLauncher;
using Dravolia.Client.Windows.Properties;

namespace Dravolia.Client.Windows.Tray.DynamicTrayMenu.MenuItems.MoreMenuItems
{
    public class CreateNetworkMenuItem : BaseMenuItem
    {
        public CreateNetworkMenuItem() : base("MenuItem-CreateNetwork", Properties.Resources.TrayMenu_CreateNewNetwork)
        {
            Command = new RelayCommand(ClickHandle);
        }

        private void ClickHandle()
        {
            Log.Debug("User clicks create network");

            try
            {
                var controllerUrl = new Uri(UserSettings.Default.ControllerUrl);
                var signUpUrl = $"https://auth.{controllerUrl.Host}/signup";

                var urlLauncher = SimpleIoc.Default.GetInstance<UrlLauncher>();
                urlLauncher.OpenInBrowser(signUpUrl, "create-network-menu", "signUp");
            }
            catch (UriFormatException e)
            {
                Log.Error(e, $"Create new network command failed");
            }
        }
    }
}
