/*
 * Declares one method that builds a sequence of WPF controls.
 */
using System.Collections.Generic;
using System.Windows.Controls;

namespace Dravolia.Client.Windows.Tray.DynamicTrayMenu.Builders
{
    public interface IMenuItemsBuilder
    {
        IEnumerable<Control> Build();
    }
}
