/*
 * Menu item with no logic of its own; InitializeComponent loads its XAML.
 */
using System.Windows.Controls;

namespace Dravolia.Client.Windows.Tray.DynamicTrayMenu.MenuItems
{
    public partial class VersionUpdateMenuItem : MenuItem
    {
        public VersionUpdateMenuItem()
        {
            InitializeComponent();
        }
    }
}
