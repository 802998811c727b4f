/*
 * Menu item that sends the app back to joining a network. Its command stops any running
 * connection, resets the app through AppInfo.ResetApp, then opens the join-network window, in that
 * order.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Windows.Connection;
using Dravolia.Client.Windows.Extensions;
using Dravolia.Client.Windows.Infrastructure;
using Dravolia.Client.Windows.Onboarding;
using Dravolia.Client.Windows.Tray.Helpers;

namespace Dravolia.Client.Windows.Tray.DynamicTrayMenu.MenuItems
{
    public partial class ChangeNetworkMenuItem : MenuItem
    {
        private IConnectionManager connectionManager;
        private ICommand changeNetworkCommand;

        public ChangeNetworkMenuItem()
        {
            // Services come from the MvvmLight SimpleIoc container. ConnectionModel is set before
            // InitializeComponent so XAML bindings see it filled when they load, since the
            // property raises no change notice later.
            connectionManager = SimpleIoc.Default.GetInstance<IConnectionManager>();
            ConnectionModel = SimpleIoc.Default.GetInstance<ConnectionModel>();
            InitializeComponent();
        }

        public ConnectionModel ConnectionModel { get; }

        public ICommand ChangeNetworkCommand
        {
            get
            {
                // The command is created on first read and then cached, so every binding gets the
                // same instance.
                return changeNetworkCommand ?? (
                    changeNetworkCommand = new RelayCommand(() =>
                    {
                        Log.Debug("User clicks change network");

                        if (connectionManager.IsRunning)
                        {
                            connectionManager.Disconnect();
                        }

                        AppInfo.ResetApp();

                        Application.Current.ShowWindow<JoinNetworkWindow>();
                    }));
            }
        }
    }
}
