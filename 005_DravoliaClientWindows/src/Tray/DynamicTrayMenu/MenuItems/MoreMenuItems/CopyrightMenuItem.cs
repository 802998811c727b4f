/*
 * Disabled menu item showing the LegalCopyright text from the entry assembly's file version
 * resource; the empty string given to the base is replaced at once.
 */
using System.Diagnostics;
using System.Reflection;

namespace Dravolia.Client.Windows.Tray.DynamicTrayMenu.MenuItems.MoreMenuItems
{
    public class CopyrightMenuItem : BaseMenuItem
    {
        public CopyrightMenuItem() : base("MenuItem-About-Copyright", string.Empty)
        {
            var fileVersion = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location);
            Header = fileVersion.LegalCopyright;
            IsEnabled = false;
        }
    }
}
