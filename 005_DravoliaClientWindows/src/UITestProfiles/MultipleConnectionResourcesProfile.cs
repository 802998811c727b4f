/*
 * Provides a UI-test profile and the connection mock it uses. The profile builds one
 * ConnectionManagerMock with an Online end state and a fixed resource list, then registers that
 * instance for both interfaces. The mock starts Offline. Connect moves it through Authenticating
 * to the configured state after a one-second delay, and only then publishes resources. Disconnect
 * clears them and returns to Offline. Both setup methods must run before Connect for their values
 * to apply.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using Dravolia.Client.Common.Data.SD;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Windows.Connection;
using Dravolia.Client.Windows.Connection.Resources;
using Dravolia.Client.Windows.Connection.Service;

namespace Dravolia.Client.Windows.UITestProfiles
{
    public class MultipleConnectionResourcesProfile: ITestProfile
    {
        public void Configure()
        {
            // ConnectionServiceManager is removed along with both interfaces, and nothing here
            // registers a replacement for it.
            SimpleIoc.Default.Unregister<ConnectionServiceManager>();
            SimpleIoc.Default.Unregister<IConnectionManager>();
            SimpleIoc.Default.Unregister<IConnectionResources>();

            ConnectionManagerMock connectionMock = new ConnectionManagerMock();
            
            connectionMock.SetupConnectedState(VisualConnectivityStatus.Online);
            // The list mixes ordinary IPs with edge cases: an empty name with an address, empty
            // types, a name over 25 characters and a duplicated long name.
            connectionMock.SetupResources(new List<Resource>
            {
                new Resource {Name = "test1", Type = "NA"},
                new Resource {Name = "1.1.1.1", Type = "ip"},
                new Resource {Name = "1.1.1.2", Type = "ip"},
                new Resource {Name = "1.1.1.3", Type = "ip"},
                new Resource {Name = "1.1.1.4", Type = "ip"},
                new Resource {Name = "1.1.1.5", Type = "ip"},
                new Resource {Name = "1.1.1.6", Type = "ip"},
                new Resource {Name = "1.1.1.7", Type = "ip"},
                new Resource {Name = "1.1.1.8", Type = "ip"},
                new Resource {Name = "1.1.1.9", Type = "ip"},
                new Resource {Name = "1.1.1.10", Type = "ip"},
                new Resource {Name = "1.1.1.11", Type = "ip"},
                new Resource {Name = "1.1.1.12", Type = "ip"},
                new Resource {Name = string.Empty, Address = "TestAddress",  Type = "NA"},
                new Resource {Name = "ab", Address = "Test Address",Type = "ip"},
                new Resource {Name = "bc", Type = string.Empty},
                new Resource {Name = "cd", Type = string.Empty},
                new Resource {Name = "cd1", Type = string.Empty},
                new Resource {Name = "1cd1", Type = string.Empty},
                new Resource {Name = "1234567890 1234567890 1234567890", Type = string.Empty},
                new Resource {Name = "Very long resource name more then 25 chars", Type = string.Empty},
                new Resource {Name = "1234567890 1234567890 1234567890", Type = string.Empty},
            });
            
            SimpleIoc.Default.Register<IConnectionManager>(() => connectionMock);
            // Using the same instance for both interfaces keeps the resources in step with the
            // reported connection state.
            SimpleIoc.Default.Register<IConnectionResources>(() => connectionMock);

            Log.Info("MultipleConnectionResourcesProfile configured");
        }
    }

    /// <summary>
    /// Handles connection simulation to drive states and play with resources.  
    /// </summary>
    public class ConnectionManagerMock: IConnectionManager, IConnectionResources
    {
        /// <summary>
        /// Held until Connect finishes, then copied into Resources; null until SetupResources runs.
        /// </summary>
        private IEnumerable<Resource> mockedResources;
        /// <summary>
        /// Set only by SetupResources; while false, Connect leaves Resources untouched and raises
        /// no ResourcesUpdated.
        /// </summary>
        private bool invokeResourcesEvent;
        /// <summary>
        /// The state Connect ends in; Online unless SetupConnectedState changes it.
        /// </summary>
        private VisualConnectivityStatus connectedState = VisualConnectivityStatus.Online;
        
        public ConnectionManagerMock()
        {
            State = VisualConnectivityStatus.Offline;
        }

        public VisualConnectivityStatus State { get; private set; }

        /// <summary>
        /// True while authenticating as well as when online; Error and Offline count as not
        /// running.
        /// </summary>
        public bool IsRunning => State == VisualConnectivityStatus.Online || State == VisualConnectivityStatus.Authenticating;

        public event Action<VisualConnectivityStatus> StateChanged;
        public event Action<Common.Data.Callback.OauthArgs> OAuthStarted;
        public event Action<Common.Data.Callback.OauthFinishedArgs> OAuthFinished;
        public event EventHandler<ResourcesUpdatedEventArgs> ResourcesUpdated;
        public IEnumerable<Resource> Resources { get; private set; }

        /// <summary>
        /// This is async void, so callers cannot await it. StateChanged fires with Authenticating
        /// at once and with the configured state about one second later, and resources follow that
        /// second change.
        /// </summary>
        public async void Connect()
        {
            ChangeState(VisualConnectivityStatus.Authenticating);
            await Task.Delay(1000); // Simulate auth process
            ChangeState(connectedState);
            if (invokeResourcesEvent)
            {
                Resources = mockedResources;
                ResourcesUpdated?.Invoke(this, new ResourcesUpdatedEventArgs(Resources));
            }
        }

        public void Disconnect()
        {
            // Resources are cleared before the Offline change, and no ResourcesUpdated is raised
            // for the clearing.
            Resources = null;
            ChangeState(VisualConnectivityStatus.Offline);
        }

        public void NetworkChange()
        {
            Log.Info("ConnectionManagerMock.NetworkChange");
        }

        private void ChangeState(VisualConnectivityStatus newState)
        {
            // Logs the transition, e.g. Offline -> Authenticating, before State is overwritten, so
            // both values appear.
            Log.Info($"{nameof(ConnectionManagerMock)}.{nameof(ChangeState)}. {State} -> {newState}");
            State = newState;
            StateChanged?.Invoke(State);
        }

        public void SetupConnectedState(VisualConnectivityStatus defaultConnectedState)
        {
            connectedState = defaultConnectedState;
        }

        public void SetupResources(IEnumerable<Resource> resources)
        {
            this.mockedResources = resources;
            invokeResourcesEvent = true;
        }
    }
}
