/*
 * Menu item that logs the click and asks the UrlLauncher from the container to open the
 * documentation link, tagged with the source label more-menu.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Common.Infrastructure.UriLauncher;
using Dravolia.Client.Windows.Properties;

namespace Dravolia.Client.Windows.Tray.DynamicTrayMenu.MenuItems.MoreMenuItems
{
    public class DocumentationMenuItem : BaseMenuItem
    {
        public DocumentationMenuItem() : base("MenuItem-About-Documentation", Properties.Resources.TrayMenu_Documentation)
        {
            Command = new RelayCommand(ClickHandle);
        }

        private void ClickHandle()
        {
            Log.Debug("User clicks documentation");

            // The launcher is fetched on every click rather than kept in a field.
            var urlLauncher = SimpleIoc.Default.GetInstance<UrlLauncher>();
            urlLauncher.LaunchDocumentationUrl("more-menu");
        }
    }
}
