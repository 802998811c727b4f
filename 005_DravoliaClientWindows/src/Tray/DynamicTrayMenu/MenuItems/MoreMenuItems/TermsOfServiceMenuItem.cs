/*
 * Menu item that logs the click and asks the UrlLauncher from the container to open the terms of
 * service link, tagged with the source label more-menu.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Common.Infrastructure.UriLauncher;
using Dravolia.Client.Windows.Properties;

namespace Dravolia.Client.Windows.Tray.DynamicTrayMenu.MenuItems.MoreMenuItems
{
    public class TermsOfServiceMenuItem : BaseMenuItem
    {
        public TermsOfServiceMenuItem() : base("MenuItem-About-TermsOfService", Properties.Resources.TrayMenu_TermsOfService)
        {
            Command = new RelayCommand(ClickHandle);
        }

        private void ClickHandle()
        {
            Log.Debug("User clicks terms of service");

            // The launcher is fetched on every click rather than kept in a field.
            var urlLauncher = SimpleIoc.Default.GetInstance<UrlLauncher>();
            urlLauncher.LaunchTermsOfServiceUrl("more-menu");
        }
    }
}
