/*
 * Menu item that ends the application: its command logs the click and calls
 * Application.Current.Shutdown, closing the WPF app.
 */
using GalaSoft.MvvmLight.CommandWpf;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Windows.Properties;

namespace Dravolia.Client.Windows.Tray.DynamicTrayMenu.MenuItems
{
    public class QuitMenuItem : BaseMenuItem
    {
        public QuitMenuItem() : base("MenuItem-Quit", Properties.Resources.TrayMenu_Quit)
        {
            Command = new RelayCommand(QuitApp);
        }

        private void QuitApp()
        {
            Log.Debug("User clicks quit");

            System.Windows.Application.Current.Shutdown();
        }
    }
}
