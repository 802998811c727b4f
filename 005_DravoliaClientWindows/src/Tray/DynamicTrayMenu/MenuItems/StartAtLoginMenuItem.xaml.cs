/*
 * Menu item whose command logs and saves the start-at-login setting.
 */
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Dravolia.Client.Common.Infrastructure.Logs;

namespace Dravolia.Client.Windows.Tray.DynamicTrayMenu.MenuItems
{
    public partial class StartAtLoginMenuItem : MenuItem
    {
        private ICommand startAtLoginCheckedCommand;

        public StartAtLoginMenuItem()
        {
            InitializeComponent();
        }

        public ICommand StartAtLoginCheckedCommand
        {
            get
            {
                return startAtLoginCheckedCommand ?? (
                    startAtLoginCheckedCommand = new RelayCommand(() =>
                    {
                        // The command only logs StartAtLogin; it does not change it, and just
                        // persists whatever value the setting holds when it runs.
                        Log.Debug($@"User clicks start at login Enabled={UserSettings.Default.StartAtLogin}");

                        UserSettings.Default.Save();
                    }));
            }
        }
    }
}
