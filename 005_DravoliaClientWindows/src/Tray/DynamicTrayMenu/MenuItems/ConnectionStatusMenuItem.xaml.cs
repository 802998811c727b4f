/*
 * Disabled, display-only tray entry whose header is the connected-status resource text formatted
 * with the tenant from user settings, read once at construction.
 */
using Dravolia.Client.Windows.Settings;
using Resources = Dravolia.Client.Windows.Properties.Resources;

namespace Dravolia.Client.Windows.Tray.DynamicTrayMenu.MenuItems
{
    public class ConnectionStatusMenuItem : BaseMenuItem
    {
        public ConnectionStatusMenuItem() : base("MenuItem-ConnectionStatus", "")
        {
            IsEnabled = false;
            Header = string.Format(Dravolia.Client.Windows.Properties.Resources.TrayMenu_Status_Connected, UserSettings.Default.Tenant);
        }
    }
}
