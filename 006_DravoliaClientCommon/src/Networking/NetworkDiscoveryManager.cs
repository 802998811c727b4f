/*
 * Tracks connected network connections, keyed by connection id, and raises events as they appear,
 * disappear or change connectivity. The handlers for group added, group deleted and connectivity
 * changed each switch context, change the shared dictionary under one async lock, and raise events
 * only after leaving it. They dereference networkListManager with the null-forgiving operator, so
 * it must be assigned before they fire. QueryConnectedNetworks returns a copy taken under the same
 * lock.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Dravolia.Client.Common.Extensions;
using Dravolia.Client.Common.Threading;
using NETWORKLIST;
using Dravolia.Client.Common.Infrastructure.Logs;

namespace Dravolia.Client.Common.Networking
{
    public sealed partial class NetworkDiscoveryManager : INetworkDiscoveryManager, IDisposable
    {
        /// <summary>
        /// Maps connection id to its entry. Entries are added only when IsConnected is true, though
        /// an update can later set it false. Read or write it only while holding
        /// connectedNetworksLock.
        /// </summary>
        private readonly IDictionary<Guid, ConnectedNetwork> connectedNetworks;
        /// <summary>
        /// Awaitable lock shared by all three handlers and QueryConnectedNetworks.
        /// </summary>
        private readonly AsyncLock connectedNetworksLock;
        private NetworkListManagerClass? networkListManager;

        public NetworkDiscoveryManager()
        {
            connectedNetworks = new Dictionary<Guid, ConnectedNetwork>();
            connectedNetworksLock = new AsyncLock();
        }

        public event EventHandler<ICollection<ConnectedNetwork>>? NetworksAppeared;

        public event EventHandler<ICollection<ConnectedNetwork>>? NetworksDisappeared;

        public event EventHandler<ConnectedNetwork>? NetworkConnectivityChanged;

        public async Task<ICollection<ConnectedNetwork>> QueryConnectedNetworks()
        {
            using (await connectedNetworksLock.LockAsync())
            {
                // The values are copied inside the lock, so callers get a list that later adds or
                // removes cannot change.
                return connectedNetworks.Values.ToImmutableList();
            }
        }

        /// <summary>
        /// Adds each connection of the group that is connected and not yet tracked. Duplicates are
        /// logged and skipped, and disconnected connections are dropped without a log entry.
        /// </summary>
        private async void HandleNetworkListManagerNetworkAdded(Guid groupId)
        {
            var connectedNetworksChanged = new List<ConnectedNetwork>();

            await ContextEx.SwitchToThreadPool(false);

            using (await connectedNetworksLock.LockAsync())
            {
                try
                {
                    // If no network comes back, only a warning is logged, and NetworksAppeared is
                    // still raised below with an empty list.
                    if (networkListManager!.GetNetwork(groupId) is { } network)
                    {
                        foreach (INetworkConnection networkConnection in network.GetNetworkConnections())
                        {
                            var connectedNetwork = CreateConnectedNetwork(groupId, networkConnection);

                            if (connectedNetworks.ContainsKey(connectedNetwork.Id))
                            {
                                Log.Warning("Network {0} is already in the collection.", connectedNetwork.Id);
                            }
                            else if (connectedNetwork.IsConnected)
                            {
                                Log.Info("Adding Network {0}.", connectedNetwork.Id);

                                connectedNetworks.Add(connectedNetwork.Id, connectedNetwork);
                                connectedNetworksChanged.Add(connectedNetwork);
                            }
                        }
                    }
                    else
                    {
                        Log.Warning("Network Group {0} already lost", groupId);
                    }
                }
                catch (Exception)
                {
                    Log.Warning("Failed to handle Network Added event notification.");
                    // NetworksAppeared is still raised below for the connections added to the map
                    // before the failure.
                }
            }

            Log.Debug($"Invoke NetworksAppeared {connectedNetworksChanged.ToJson()}");
            // The argument is the List built above, and the event is raised even when that list is
            // empty.
            NetworksAppeared?.Invoke(this, connectedNetworksChanged);
        }

        private async void HandleNetworkListManagerNetworkDeleted(Guid groupId)
        {
            var discardedNetworks = ImmutableHashSet.CreateBuilder<ConnectedNetwork>();

            await ContextEx.SwitchToThreadPool(false);

            using (await connectedNetworksLock.LockAsync())
            {
                try
                {
                    // The matching entries are copied first because removing from the dictionary
                    // while enumerating its Values would throw.
                    var connectedNetworksFromGroup = connectedNetworks.Values.Where(x => x.GroupId == groupId).ToImmutableList();
                    foreach (var connectedNetwork in connectedNetworksFromGroup)
                    {
                        if (connectedNetworks.Remove(connectedNetwork.Id))
                        {
                            Log.Info("Purged Network {0}.", connectedNetwork.Id);

                            discardedNetworks.Add(connectedNetwork);
                        }
                        else
                        {
                            Log.Warning("Network {0} already purged.", connectedNetwork.Id);
                        }
                    }
                }
                catch (Exception)
                {
                    Log.Warning("Failed to handle Network Deleted event notification.");
                    // Unlike the added handler, a failure returns early, so NetworksDisappeared is
                    // not raised even for entries already removed from the map.
                    return;
                }
            }

            Log.Debug($"Invoke NetworksDisappeared {discardedNetworks.ToJson()}");
            NetworksDisappeared?.Invoke(this, discardedNetworks.ToImmutable());
        }

        /// <summary>
        /// A disconnected status removes the entry and raises NetworksDisappeared. Any other status
        /// either updates a tracked entry and raises NetworkConnectivityChanged, or adds a newly
        /// seen connected connection and raises NetworksAppeared.
        /// </summary>
        private async void HandleNetworkListManagerNetworkConnectionConnectivityChanged(Guid connectionId, NLM_CONNECTIVITY newConnectivity)
        {
            var invokeNetworkAppeared = false;
            var invokeNetworksDisappeared = false;

            ConnectedNetwork connectedNetwork;

            await ContextEx.SwitchToThreadPool(false);

            using (await connectedNetworksLock.LockAsync())
            {
                try
                {
                    if (newConnectivity == NLM_CONNECTIVITY.NLM_CONNECTIVITY_DISCONNECTED)
                    {
                        invokeNetworksDisappeared = ConnectivityChangedOnDisconnected(connectionId, out connectedNetwork);
                    }
                    else
                    {
                        invokeNetworkAppeared = ConnectivityChangedOnConnected(connectionId, newConnectivity, out connectedNetwork);
                    }
                }
                catch (Exception)
                {
                    Log.Warning("Failed to handle Network Connection Connectivity Changed event notification.");
                    // An exception skips every event for this notification.
                    return;
                }
            }

            // Both flags false covers an updated known entry and also a connection that was not
            // tracked. In the second case connectedNetwork may be null, and nothing is raised.
            if (invokeNetworkAppeared || invokeNetworksDisappeared)
            {
                // Wrapped in a one-element set so the collection events get the same argument type
                // as on the multi-network paths.
                var connectedNetworksChanged = ImmutableHashSet<ConnectedNetwork>.Empty.Add(connectedNetwork);

                if (invokeNetworkAppeared)
                {
                    Log.Debug($"Invoke NetworksAppeared {connectedNetworksChanged.ToJson()}");
                    NetworksAppeared?.Invoke(this, connectedNetworksChanged);
                }
                else
                {
                    Log.Debug($"Invoke NetworksDisappeared {connectedNetworksChanged.ToJson()}");
                    NetworksDisappeared?.Invoke(this, connectedNetworksChanged);
                }
            }
            else if (connectedNetwork != null)
            {
                Log.Debug($"Invoke NetworkConnectivityChanged {connectedNetwork.ToJson()}");
                NetworkConnectivityChanged?.Invoke(this, connectedNetwork);
            }
        }

        /// <summary>
        /// Copies the connection's id, adapter id, connection flags and connectivity into a new
        /// entry. The group id comes from the caller: the group being added, or the connection's
        /// own network.
        /// </summary>
        private static ConnectedNetwork CreateConnectedNetwork(Guid groupId, INetworkConnection netConnection)
        {
            return new ConnectedNetwork(
                netConnection.GetConnectionId(),
                groupId,
                netConnection.GetAdapterId(),
                netConnection.IsConnected,
                netConnection.IsConnectedToInternet,
                netConnection.GetConnectivity());
        }

        /// <summary>
        /// Returns true only when an untracked connection is now connected and was added. Updating
        /// a tracked entry returns false. A new connection that is not connected is not stored but
        /// is still returned through connectedNetwork. If the connection is neither tracked nor
        /// found, connectedNetwork stays at its default.
        /// </summary>
        private bool ConnectivityChangedOnConnected(
            Guid connectionId,
            NLM_CONNECTIVITY newConnectivity,
            out ConnectedNetwork connectedNetwork)
        {
            // Looked up first so a tracked entry can also refresh its connection flags; a null
            // result leaves those flags as they were.
            var networkConnection = networkListManager!.GetNetworkConnection(connectionId);

            if (connectedNetworks.TryGetValue(connectionId, out connectedNetwork))
            {
                connectedNetwork.Connectivity = newConnectivity;
                connectedNetwork.UpdateConnectivity();
                if (networkConnection != null)
                {
                    connectedNetwork.IsConnected = networkConnection.IsConnected;
                    connectedNetwork.IsConnectedToInternet = networkConnection.IsConnectedToInternet;
                }

                return false;
            }
            else if (networkConnection != null)
            {
                var network = networkConnection.GetNetwork();

                // The group id is read from the connection's network, since the notification
                // carries only the connection id.
                connectedNetwork = CreateConnectedNetwork(network.GetNetworkId(), networkConnection);

                if (connectedNetwork.IsConnected)
                {
                    connectedNetworks.Add(connectedNetwork.Id, connectedNetwork);
                    Log.Info("ConnectivityChanged Adding Network {0}.", connectedNetwork.Id);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Removes a tracked entry and returns true. An unknown id is logged as an error and
        /// returns false with connectedNetwork at its default, so the caller raises nothing.
        /// </summary>
        private bool ConnectivityChangedOnDisconnected(
            Guid connectionId,
            out ConnectedNetwork connectedNetwork)
        {
            if (connectedNetworks.TryGetValue(connectionId, out connectedNetwork))
            {
                connectedNetworks.Remove(connectedNetwork.Id);

                Log.Info("ConnectivityChanged Purged Network {0}.", connectedNetwork.Id);
                return true;
            }
            else
            {
                Log.Error("Network {0} disconnected, but not found within connected networks list.", connectionId);
                return false;
            }
        }
    }
}
