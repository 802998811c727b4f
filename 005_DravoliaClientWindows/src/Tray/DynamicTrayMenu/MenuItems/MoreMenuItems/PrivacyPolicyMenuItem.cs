/*
 * Menu item that logs the click and asks the UrlLauncher from the container to open the privacy
 * policy link, tagged with the source label more-menu.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Common.Infrastructure.UriLauncher;
using Dravolia.Client.Windows.Properties;

namespace Dravolia.Client.Windows.Tray.DynamicTrayMenu.MenuItems.MoreMenuItems
{
    public class PrivacyPolicyMenuItem : BaseMenuItem
    {
        public PrivacyPolicyMenuItem() : base("MenuItem-About-PrivacyPolicy", Properties.Resources.TrayMenu_PrivacyPolicy)
        {
            Command = new RelayCommand(ClickHandle);
        }

        private void ClickHandle()
        {
            Log.Debug("User clicks privacy policy");

            // The launcher is fetched on every click rather than kept in a field.
            var urlLauncher = SimpleIoc.Default.GetInstance<UrlLauncher>();
            urlLauncher.LaunchPrivacyPolicyUrl("more-menu");
        }
    }
}
