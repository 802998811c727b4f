/*
 * Disabled item showing a resource count. Humanizer's ToQuantity puts the count before the
 * resource text and pluralizes the text when needed, so a count of 3 gives 3 followed by the
 * plural.
 */
using Humanizer;
using Dravolia.Client.Windows.Properties;

namespace Dravolia.Client.Windows.Tray.DynamicTrayMenu.MenuItems.ResourceMenuItems
{
    public class ResourcesCountMenuItem : BaseMenuItem
    {
        public ResourcesCountMenuItem(int resourcesCount) : base("MenuItem-Resources-Count", string.Empty)
        {
            Header = Properties.Resources.TrayMenu_ResourcesCount.ToQuantity(resourcesCount);
            IsEnabled = false;
        }
    }
}
