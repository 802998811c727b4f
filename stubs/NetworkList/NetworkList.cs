// Stand-in for the Network List Manager COM interop (Interop.NETWORKLIST) with the members the
// common library calls. It answers from System.Net.NetworkInformation: each operational,
// non-loopback interface is one network with one connection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using static NETWORKLIST.NLM_CONNECTIVITY;

namespace NETWORKLIST
{
    [Flags]
    public enum NLM_CONNECTIVITY
    {
        NLM_CONNECTIVITY_DISCONNECTED = 0,
        NLM_CONNECTIVITY_IPV4_NOTRAFFIC = 0x1,
        NLM_CONNECTIVITY_IPV6_NOTRAFFIC = 0x2,
        NLM_CONNECTIVITY_IPV4_SUBNET = 0x10,
        NLM_CONNECTIVITY_IPV4_LOCALNETWORK = 0x20,
        NLM_CONNECTIVITY_IPV4_INTERNET = 0x40,
        NLM_CONNECTIVITY_IPV6_SUBNET = 0x100,
        NLM_CONNECTIVITY_IPV6_LOCALNETWORK = 0x200,
        NLM_CONNECTIVITY_IPV6_INTERNET = 0x400
    }

    public delegate void INetworkEvents_NetworkAddedEventHandler(Guid networkId);
    public delegate void INetworkEvents_NetworkDeletedEventHandler(Guid networkId);
    public delegate void INetworkConnectionEvents_NetworkConnectionConnectivityChangedEventHandler(Guid connectionId, NLM_CONNECTIVITY newConnectivity);

    public interface IEnumNetworkConnections : IEnumerable
    {
    }

    public interface INetwork
    {
        Guid GetNetworkId();
        IEnumNetworkConnections GetNetworkConnections();
    }

    public interface INetworkConnection
    {
        bool IsConnected { get; }
        bool IsConnectedToInternet { get; }
        INetwork GetNetwork();
        Guid GetConnectionId();
        Guid GetAdapterId();
        NLM_CONNECTIVITY GetConnectivity();
    }

    public class NetworkListManagerClass
    {
        /// <summary>
        /// NetworkChange reports address changes only; links going up or down and gateway changes
        /// are found by comparing again at this interval.
        /// </summary>
        private static readonly TimeSpan pollInterval = TimeSpan.FromSeconds(5);
        private readonly object sync = new object();
        private INetworkEvents_NetworkAddedEventHandler networkAdded;
        private INetworkEvents_NetworkDeletedEventHandler networkDeleted;
        private INetworkConnectionEvents_NetworkConnectionConnectivityChangedEventHandler connectivityChanged;
        private Dictionary<Guid, InterfaceNetwork> previous;
        private Timer poll;

        public event INetworkEvents_NetworkAddedEventHandler NetworkAdded
        {
            add { lock (sync) { networkAdded += value; UpdateListening(); } }
            remove { lock (sync) { networkAdded -= value; UpdateListening(); } }
        }

        public event INetworkEvents_NetworkDeletedEventHandler NetworkDeleted
        {
            add { lock (sync) { networkDeleted += value; UpdateListening(); } }
            remove { lock (sync) { networkDeleted -= value; UpdateListening(); } }
        }

        public event INetworkConnectionEvents_NetworkConnectionConnectivityChangedEventHandler NetworkConnectionConnectivityChanged
        {
            add { lock (sync) { connectivityChanged += value; UpdateListening(); } }
            remove { lock (sync) { connectivityChanged -= value; UpdateListening(); } }
        }

        public bool IsConnectedToInternet => TakeSnapshot().Values.Any(x => x.IsConnectedToInternet);

        /// <summary>
        /// Null when no operational interface has this network id.
        /// </summary>
        public INetwork GetNetwork(Guid networkId) => TakeSnapshot().Values.FirstOrDefault(x => x.GetNetworkId() == networkId);

        public INetworkConnection GetNetworkConnection(Guid connectionId) => TakeSnapshot().TryGetValue(connectionId, out var connection) ? connection : null;

        public IEnumNetworkConnections GetNetworkConnections() => new ConnectionList(TakeSnapshot().Values);

        /// <summary>
        /// Watches (address changes and the poll) only while someone listens to this manager, so a
        /// dropped manager is not kept alive by NetworkChange or its timer. Called under sync.
        /// </summary>
        private void UpdateListening()
        {
            var wanted = networkAdded != null || networkDeleted != null || connectivityChanged != null;
            if (wanted && previous == null)
            {
                previous = TakeSnapshot();
                NetworkChange.NetworkAddressChanged += HandleNetworkAddressChanged;
                poll = new Timer(_ => HandleNetworkAddressChanged(this, EventArgs.Empty), null, pollInterval, pollInterval);
            }
            else if (!wanted && previous != null)
            {
                NetworkChange.NetworkAddressChanged -= HandleNetworkAddressChanged;
                poll.Dispose();
                poll = null;
                previous = null;
            }
        }

        /// <summary>
        /// Compares the interfaces with the previous snapshot and raises, outside the lock, one
        /// event per network added, deleted or changed in connectivity.
        /// </summary>
        private void HandleNetworkAddressChanged(object sender, EventArgs e)
        {
            var raise = new List<Action>();
            lock (sync)
            {
                Dictionary<Guid, InterfaceNetwork> current;
                try
                {
                    current = TakeSnapshot();
                }
                catch (Exception)
                {
                    // This runs on NetworkChange's or the timer's thread, where an exception would end the process.
                    return;
                }

                if (previous == null)
                {
                    return;
                }

                var added = networkAdded;
                var deleted = networkDeleted;
                var changed = connectivityChanged;
                foreach (var old in previous.Values.Where(x => !current.ContainsKey(x.GetConnectionId())))
                {
                    raise.Add(() => deleted?.Invoke(old.GetNetworkId()));
                }

                foreach (var now in current.Values)
                {
                    if (!previous.TryGetValue(now.GetConnectionId(), out var old))
                    {
                        raise.Add(() => added?.Invoke(now.GetNetworkId()));
                    }
                    else if (old.GetConnectivity() != now.GetConnectivity())
                    {
                        raise.Add(() => changed?.Invoke(now.GetConnectionId(), now.GetConnectivity()));
                    }
                }

                previous = current;
            }

            raise.ForEach(x => x());
        }

        private static Dictionary<Guid, InterfaceNetwork> TakeSnapshot()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(x => x.OperationalStatus == OperationalStatus.Up && x.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(x => new InterfaceNetwork(x.Id, GetConnectivity(x.GetIPProperties())))
                .ToDictionary(x => x.GetConnectionId());
        }

        /// <summary>
        /// Per family: no traffic without an address (an IPv6 link-local one does not count),
        /// subnet and local network with one, internet too when the family has a gateway.
        /// </summary>
        private static NLM_CONNECTIVITY GetConnectivity(IPInterfaceProperties properties)
        {
            NLM_CONNECTIVITY Family(AddressFamily family, NLM_CONNECTIVITY noTraffic, NLM_CONNECTIVITY local, NLM_CONNECTIVITY internet)
            {
                if (!properties.UnicastAddresses.Any(x => x.Address.AddressFamily == family && !x.Address.IsIPv6LinkLocal))
                {
                    return noTraffic;
                }

                return properties.GatewayAddresses.Any(x => x.Address.AddressFamily == family
                    && !x.Address.Equals(IPAddress.Any) && !x.Address.Equals(IPAddress.IPv6Any)) ? local | internet : local;
            }

            return Family(AddressFamily.InterNetwork, NLM_CONNECTIVITY_IPV4_NOTRAFFIC, NLM_CONNECTIVITY_IPV4_SUBNET | NLM_CONNECTIVITY_IPV4_LOCALNETWORK, NLM_CONNECTIVITY_IPV4_INTERNET)
                | Family(AddressFamily.InterNetworkV6, NLM_CONNECTIVITY_IPV6_NOTRAFFIC, NLM_CONNECTIVITY_IPV6_SUBNET | NLM_CONNECTIVITY_IPV6_LOCALNETWORK, NLM_CONNECTIVITY_IPV6_INTERNET);
        }

        private sealed class ConnectionList : List<INetworkConnection>, IEnumNetworkConnections
        {
            public ConnectionList(IEnumerable<INetworkConnection> connections) : base(connections)
            {
            }
        }

        /// <summary>
        /// One interface as both its network and its only connection; the ids are derived from
        /// the interface id, so they stay the same while the interface exists.
        /// </summary>
        private sealed class InterfaceNetwork : INetwork, INetworkConnection
        {
            private readonly string interfaceId;
            private readonly NLM_CONNECTIVITY connectivity;

            public InterfaceNetwork(string interfaceId, NLM_CONNECTIVITY connectivity)
            {
                this.interfaceId = interfaceId;
                this.connectivity = connectivity;
            }

            public bool IsConnected => (connectivity & ~(NLM_CONNECTIVITY_IPV4_NOTRAFFIC | NLM_CONNECTIVITY_IPV6_NOTRAFFIC)) != 0;
            public bool IsConnectedToInternet => (connectivity & (NLM_CONNECTIVITY_IPV4_INTERNET | NLM_CONNECTIVITY_IPV6_INTERNET)) != 0;
            public Guid GetNetworkId() => DeriveId("network");
            public Guid GetConnectionId() => DeriveId("connection");
            public Guid GetAdapterId() => DeriveId("adapter");
            public NLM_CONNECTIVITY GetConnectivity() => connectivity;
            public INetwork GetNetwork() => this;
            public IEnumNetworkConnections GetNetworkConnections() => new ConnectionList(new[] { this });

            private Guid DeriveId(string kind)
            {
                using (var md5 = MD5.Create())
                {
                    return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(kind + ":" + interfaceId)));
                }
            }
        }
    }
}
