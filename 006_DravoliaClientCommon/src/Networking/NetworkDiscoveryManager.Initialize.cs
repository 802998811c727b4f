using Dravolia.Client.Common.Infrastructure.Logs;
using NETWORKLIST;

namespace Dravolia.Client.Common.Networking
{
    public sealed partial class NetworkDiscoveryManager
    {
        /// <summary>
        /// Subscribes before taking the first list, so a network that appears in between is
        /// reported by an event (the handlers skip duplicates).
        /// </summary>
        public void Initialize()
        {
            // Handlers are attached before the first list is read, as the summary requires.
            networkListManager = new NetworkListManagerClass();
            networkListManager.NetworkAdded += HandleNetworkListManagerNetworkAdded;
            networkListManager.NetworkDeleted += HandleNetworkListManagerNetworkDeleted;
            networkListManager.NetworkConnectionConnectivityChanged += HandleNetworkListManagerNetworkConnectionConnectivityChanged;

            // The lock is held for the whole initial scan, so the map is filled in one step.
            using (connectedNetworksLock.Lock())
            {
                foreach (INetworkConnection connection in networkListManager.GetNetworkConnections())
                {
                    var connectedNetwork = CreateConnectedNetwork(connection.GetNetwork().GetNetworkId(), connection);
                    // Only connected networks are stored; an id seen twice keeps its last
                    // connection.
                    if (connectedNetwork.IsConnected)
                    {
                        connectedNetworks[connectedNetwork.Id] = connectedNetwork;
                    }
                }

                Log.Info("NetworkDiscoveryManager initialized with {0} connected networks.", connectedNetworks.Count);
            }
        }

        public void Dispose()
        {
            // Before Initialize there is no manager, so only the lock is disposed.
            if (networkListManager != null)
            {
                networkListManager.NetworkAdded -= HandleNetworkListManagerNetworkAdded;
                networkListManager.NetworkDeleted -= HandleNetworkListManagerNetworkDeleted;
                networkListManager.NetworkConnectionConnectivityChanged -= HandleNetworkListManagerNetworkConnectionConnectivityChanged;
                // Cleared so a later Dispose skips unsubscribing.
                networkListManager = null;
            }

            connectedNetworksLock.Dispose();
        }
    }
}
