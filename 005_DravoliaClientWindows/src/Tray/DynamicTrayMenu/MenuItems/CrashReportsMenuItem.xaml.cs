/*
 * Menu item whose command applies the share-crash-reports setting. It logs the value as it stands
 * when the command runs, saves the user settings, then sets the Sentry client's IsEnabled to
 * match.
 */
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Common.Infrastructure.Sentry;

namespace Dravolia.Client.Windows.Tray.DynamicTrayMenu.MenuItems
{
    public partial class CrashReportsMenuItem : MenuItem
    {
        private ICommand shareCrashReportsCommand;

        public CrashReportsMenuItem()
        {
            InitializeComponent();
        }

        public ICommand ShareCrashReportsCommand
        {
            get
            {
                return shareCrashReportsCommand ?? (
                    shareCrashReportsCommand = new RelayCommand(() =>
                    {
                        Log.Debug($"User clicks share crash reports Enabled={UserSettings.Default.ShareCrashReportsEnabled}");

                        // The command never changes the setting itself; it only persists and
                        // applies whatever value is already set.
                        UserSettings.Default.Save();

                        var sentry = SentryClient.Current;
                        sentry.IsEnabled = UserSettings.Default.ShareCrashReportsEnabled;
                    }));
            }
        }
    }
}
