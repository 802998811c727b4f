/*
 * Menu item that sends logs to the developers through TroubleshootService, then has the system
 * info controller log system details.
 */
using System;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Common.Windows.SystemInfo;
using Dravolia.Client.Windows.Properties;
using Dravolia.Client.Windows.Services;
using System.Windows.Input;

namespace Dravolia.Client.Windows.Tray.DynamicTrayMenu.MenuItems.MoreMenuItems
{
    public class ShareWithDevMenuItem : BaseMenuItem
    {
        private ICommand shareLogsCommand;
        private ISystemInfoController systemInfoController;

        public ShareWithDevMenuItem() : base("MenuItem-Troubleshoot-ShareWithDev", Properties.Resources.TrayMenu_ShareWithDev)
        {
            systemInfoController = SimpleIoc.Default.GetInstance<ISystemInfoController>();
            // The cached command from ShareLogsCommand becomes the item's Command, so a click runs
            // it.
            Command = ShareLogsCommand;
        }

        public ICommand ShareLogsCommand
        {
            get
            {
                return shareLogsCommand ?? (
                     shareLogsCommand = new RelayCommand(async () =>
                     {
                         Log.Debug("User clicks share with developer");

                         // The item stays disabled from the click until LogInfoAsync completes, so
                         // a second click can't start another send in the meantime.
                         // SendLogsToDevelopers is called first, without await.
                         IsEnabled = false;
                         SimpleIoc.Default.GetInstance<TroubleshootService>().SendLogsToDevelopers();
                         await systemInfoController.LogInfoAsync();
                         IsEnabled = true;
                     }));
            }
        }
    }
}
