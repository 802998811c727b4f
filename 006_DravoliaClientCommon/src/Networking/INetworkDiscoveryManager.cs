/*
 * Exposes connected networks both as an on-demand asynchronous query and as events for networks
 * appearing, disappearing or changing connectivity, with Initialize and Dispose for setup and
 * teardown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Dravolia.Client.Common.Networking
{
    public interface INetworkDiscoveryManager : IDisposable
    {
        void Initialize();
        Task<ICollection<ConnectedNetwork>> QueryConnectedNetworks();
        event EventHandler<ICollection<ConnectedNetwork>> NetworksAppeared;
        event EventHandler<ICollection<ConnectedNetwork>> NetworksDisappeared;
        event EventHandler<ConnectedNetwork> NetworkConnectivityChanged;
    }
}
