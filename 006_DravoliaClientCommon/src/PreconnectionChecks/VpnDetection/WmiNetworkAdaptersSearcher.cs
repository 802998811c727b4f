/*
 * Finds VPN adapters by asking WMI for network adapters whose NetConnectionStatus equals 2. It
 * then compares each adapter's service name, name and description, in lower case, against the
 * substrings "tap" and "vpn". FindConnectedVpnClients is a lazy iterator: the WMI query runs only
 * when enumeration starts, and each match is logged and then yielded as connected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using Dravolia.Client.Common.Infrastructure.Logs;

namespace Dravolia.Client.Common.PreconnectionChecks.VpnDetection
{
    public class WmiNetworkAdaptersSearcher : IVpnSearcher
    {
        private const int WmiConnectedState = 2;
        private readonly List<string> searchAdapterNames;

        public WmiNetworkAdaptersSearcher()
        {
            this.searchAdapterNames = new List<string>()
            {
                "tap", "vpn"
            };
        }
        public IEnumerable<VpnConnectivityModel> FindConnectedVpnClients()
        {
            foreach (var activeAdapter in GetActiveNetworkAdapters())
            {
                // The match is by substring, so any adapter whose text merely contains "tap" or
                // "vpn" counts. For example, a description of "TAP-Windows Adapter" lowercases to
                // text containing "tap" and is reported.
                if (searchAdapterNames.Any(item => 
                    activeAdapter.ServiceName.ToLowerInvariant().Contains(item)
                    || activeAdapter.Name.ToLowerInvariant().Contains(item) 
                    || activeAdapter.Description.ToLowerInvariant().Contains(item)))
                {
                    Log.Info($"{nameof(WmiNetworkAdaptersSearcher)}. Active vpn network interface. Name: {activeAdapter.Name} Description: {activeAdapter.Description}");
                    yield return new VpnConnectivityModel(activeAdapter.Name, activeAdapter.Description, isConnected: true);
                }
            }
        }

        private List<NetworkAdapterWmiInfo> GetActiveNetworkAdapters()
        {
            var result = new List<NetworkAdapterWmiInfo>();
            try
            {
                // The WHERE clause does the filtering, so only adapters in the connected state
                // come back. Each of their properties is read by name and turned into a string.
                using (var searcher = new ManagementObjectSearcher(new SelectQuery($"SELECT * FROM Win32_NetworkAdapter WHERE NetConnectionStatus = {WmiConnectedState}")))
                {
                    foreach (ManagementBaseObject adapter in searcher.Get())
                    {
                        result.Add(new NetworkAdapterWmiInfo()
                        {
                            Name = adapter.Properties["Name"].Value.ToString(),
                            Description = adapter.Properties["Description"].Value.ToString(),
                            ServiceName = adapter.Properties["ServiceName"].Value.ToString(),
                            NetConnectionStatus = adapter.Properties["NetConnectionStatus"].Value.ToString()
                        });
                    }
                }
            }
            catch (ManagementException ex)
            {
                // Only ManagementException is caught here. It is logged, and the adapters read
                // before the failure are still returned.
                Log.Error(ex, $"{nameof(GetActiveNetworkAdapters)} failed");
            }

            return result;
        }

        private class NetworkAdapterWmiInfo
        {
            public string Name { get; set; }
            public string Description { get; set; }
            public string ServiceName { get; set; }
            public string NetConnectionStatus { get; set; }
        }
    }
}
