/*
 * Tray popup window that sits at the bottom-right of the work area and closes when it loses focus.
 * On load its top-left corner is placed at that corner, then once the frame's content has rendered
 * it is moved up and left by its actual size so it fits on screen. A flag set in Closing stops
 * deactivation during closing from calling Close again.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Dravolia.Client.Windows.Settings;

namespace Dravolia.Client.Windows.Tray.TrayPopup
{
    /// <summary>
    /// Interaction logic for TrayPopupShell.xaml
    /// </summary>
    public partial class TrayPopupShell : CommonWindow
    {
        private bool ignoreDeactivation;

        public TrayPopupShell()
        {
            InitializeComponent();

            Closing += ClosingReport;
            Deactivated += CloseOnDeactivated;
        }

        private void CommonWindow_Loaded(object sender, RoutedEventArgs e)
        {
            var workingArea = SystemParameters.WorkArea;

            this.Left = workingArea.Right;
            this.Top = workingArea.Bottom;
        }

        private void TrayFrame_ContentRendered(object sender, EventArgs e)
        {
            var workingArea = SystemParameters.WorkArea;

            this.Left = workingArea.Right - this.ActualWidth;
            this.Top = workingArea.Bottom - this.ActualHeight;
        }

        private void ClosingReport(object sender, CancelEventArgs e)
        {
            ignoreDeactivation = true;
        }

        private void CloseOnDeactivated(object sender, EventArgs e)
        {
            if (!ignoreDeactivation)
            {
                Close();
            }
        }
    }
}
