/*
 * Tray menu entry whose relay command logs the click and opens the join-network window through the
 * ShowWindow extension on the current application.
 */
using System.Windows;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Windows.Extensions;
using Dravolia.Client.Windows.Onboarding;
using Resources = Dravolia.Client.Windows.Properties.Resources;

namespace Dravolia.Client.Windows.Tray.DynamicTrayMenu.MenuItems
{
    public class JoinNetworkMenuItem : BaseMenuItem
    {
        public JoinNetworkMenuItem() : base("MenuItem-JoinNetwork", Dravolia.Client.Windows.Properties.Resources.TrayMenu_JoinNetwork)
        {
            this.Command = new GalaSoft.MvvmLight.Command.RelayCommand(ClickHandle);
        }
        
        void ClickHandle()
        {
            Log.Debug("User clicks join network in tray");
            // Runs on the thread that invokes the command, which for a menu click is the UI
            // thread.
            Application.Current.ShowWindow<JoinNetworkWindow>();
        }
    }
}
