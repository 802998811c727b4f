/*
 * Menu item whose command saves the debug-logs setting and then switches NLog's debug mode to that
 * same value.
 */
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Common.Infrastructure.Logs.NLog;

namespace Dravolia.Client.Windows.Tray.DynamicTrayMenu.MenuItems
{
    public partial class LogsMenuItem : MenuItem
    {
        private ICommand collectLogsCheckedCommand;

        public LogsMenuItem()
        {
            InitializeComponent();
        }

        public ICommand CollectLogsCheckedCommand
        {
            get
            {
                return collectLogsCheckedCommand ?? (
                    collectLogsCheckedCommand = new RelayCommand(() =>
                    {
                        // The flag is only read here, not toggled, so the logged value is the one
                        // about to be saved and applied.
                        Log.Debug($@"User clicks debug logs Enabled={UserSettings.Default.DebugLogsEnabled}");

                        UserSettings.Default.Save();

                        NLogManager.Current.SetDebugMode(UserSettings.Default.DebugLogsEnabled);
                    }));
            }
        }
    }
}
