/*
 * Holds one network's identity and connection state, built from the NETWORKLIST interop types. The
 * constructor stores the raw Connectivity flags and the two booleans separately, so the two can
 * disagree until UpdateConnectivity recomputes the booleans from the flags. ToString prints only
 * the id and the two booleans.
 */
using System;
using NETWORKLIST;
using Dravolia.Client.Common.Extensions;

namespace Dravolia.Client.Common.Networking
{
    public sealed class ConnectedNetwork
    {
        public ConnectedNetwork(Guid id, Guid groupId, Guid adapterId, bool isConnected, bool isConnectedToInternet, NLM_CONNECTIVITY connectivity)
        {
            this.Id = id;
            this.GroupId = groupId;
            this.AdapterId = adapterId;
            this.IsConnected = isConnected;
            this.IsConnectedToInternet = isConnectedToInternet;
            this.Connectivity = connectivity;
        }

        public Guid Id { get; }
        public Guid GroupId { get; }
        public Guid AdapterId { get; internal set; }
        internal NLM_CONNECTIVITY Connectivity { get; set; }
        public bool IsConnected { get; internal set; }
        public bool IsConnectedToInternet { get; internal set; }

        /// <summary>
        /// Derives both booleans from the flag set. IPv4 subnet or IPv4 local-network reachability
        /// counts as connected, and IPv4 internet counts as internet. IPv6 flags are not read, so
        /// an IPv6-only link reads as disconnected.
        /// </summary>
        internal void UpdateConnectivity()
        {
            this.IsConnected = Connectivity.HasFlags(NLM_CONNECTIVITY.NLM_CONNECTIVITY_IPV4_SUBNET) 
                || Connectivity.HasFlags(NLM_CONNECTIVITY.NLM_CONNECTIVITY_IPV4_LOCALNETWORK);
            this.IsConnectedToInternet = Connectivity.HasFlags(NLM_CONNECTIVITY.NLM_CONNECTIVITY_IPV4_INTERNET);
        }

        public override string ToString()
        {
            var properties = new[]
            {
                $"{nameof(Id)}: {Id:B}",
                $"{nameof(IsConnected)}: {IsConnected}",
                $"{nameof(IsConnectedToInternet)}: {IsConnectedToInternet}"
            };
            return string.Join(", ", properties);
        }
    }
}
