/*
 * Menu item whose command asks the tray connection runner to update the connection, and which
 * exposes the connection manager's current state for its XAML to bind to. It listens to the
 * manager's StateChanged only between Loaded and Unloaded. It turns each change into a
 * PropertyChanged for ConnectionState so bindings read the state again.
 */
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Windows.Connection;
using Dravolia.Client.Windows.Extensions;
using Dravolia.Client.Windows.Properties;
using Dravolia.Client.Windows.Tray.Helpers;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Dravolia.Client.Windows.Tray.DynamicTrayMenu.MenuItems
{
    public partial class ConnectMenuItem : MenuItem, INotifyPropertyChanged
    {
        private IConnectionManager connectionManager;
        private ITrayConnectionRunner connectionRunner;
        private ICommand connectCommand;

        public ConnectMenuItem()
        {
            connectionManager = SimpleIoc.Default.GetInstance<IConnectionManager>();
            connectionRunner = SimpleIoc.Default.GetInstance<ITrayConnectionRunner>();

            InitializeComponent();

            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        /// <summary>
        /// Computed on each read with no stored copy; only the notice raised from OnStateChanged
        /// makes bindings fetch the new value.
        /// </summary>
        public VisualConnectivityStatus ConnectionState => connectionManager.State;

        public ICommand ConnectCommand
        {
            get
            {
                return connectCommand ?? (
                    connectCommand = new RelayCommand(async () =>
                    {
                        Log.Debug($"User clicks {Header}");

                        await connectionRunner.UpdateConnectionAsync();
                    }));
            }
        }

        private void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Subscribing here and removing the handler in OnUnloaded keeps the manager's event
            // from holding a reference to this item while it is out of the visual tree.
            connectionManager.StateChanged += OnStateChanged;
        }

        private void OnUnloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            connectionManager.StateChanged -= OnStateChanged;
        }

        private void OnStateChanged(VisualConnectivityStatus state)
        {
            OnPropertyChanged(nameof(ConnectionState));
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        #endregion
    }
}
