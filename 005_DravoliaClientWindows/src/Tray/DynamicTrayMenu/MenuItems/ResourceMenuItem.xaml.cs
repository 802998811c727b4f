/*
 * Menu item for one resource. The given view model becomes its DataContext after
 * InitializeComponent, so its XAML binds to that resource.
 */
using System.Windows.Controls;
using Dravolia.Client.Windows.Tray.DynamicTrayMenu.MenuItems.ResourceMenuItems;

namespace Dravolia.Client.Windows.Tray.DynamicTrayMenu.MenuItems
{
    public partial class ResourceMenuItem : MenuItem
    {
        public ResourceMenuItem(ResourceViewModel viewModel)
        {
            InitializeComponent();

            DataContext = viewModel;
        }
    }
}
