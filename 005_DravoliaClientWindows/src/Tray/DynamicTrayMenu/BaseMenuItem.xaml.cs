/*
 * Base tray menu item: the two-argument constructor stores an automation id and registers it with
 * UI Automation, then sets the header before the XAML is loaded.
 */
using System.Windows.Automation;
using System.Windows.Controls;

namespace Dravolia.Client.Windows.Tray.DynamicTrayMenu
{
    /// <summary>
    /// Interaction logic for BaseMenuItem.xaml
    /// </summary>
    public partial class BaseMenuItem : MenuItem
    {
        public BaseMenuItem()
        {
            InitializeComponent();
        }

        public BaseMenuItem(string automationId, string header = "")
        {
            AutomationId = automationId;
            AutomationProperties.SetAutomationId(this, automationId);
            Header = header;

            InitializeComponent();
        }

        /// <summary>
        /// Plain CLR property: assigning it after construction does not update the UI Automation id
        /// set in the constructor.
        /// </summary>
        public string AutomationId { get; set; }
    }
}
