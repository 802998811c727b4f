/*
 * Finds VPN-like connections by scanning the system's network interfaces that are up and keeping
 * those of PPP or tunnel type. Each match is logged and returned as connected, with its name and
 * description.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using Dravolia.Client.Common.Infrastructure.Logs;

namespace Dravolia.Client.Common.PreconnectionChecks.VpnDetection
{
    public class SystemVpnSearcher : IVpnSearcher
    {

        public IEnumerable<VpnConnectivityModel> FindConnectedVpnClients()
        {
            var vpnConnections = new List<VpnConnectivityModel>();
            // Any failure while enumerating the interfaces is logged and swallowed. The caller
            // then gets the matches gathered before the failure, which may be an empty list,
            // instead of an exception.
            try
            {
                var networks = NetworkInterface.GetAllNetworkInterfaces()
                        .Where(x => x.OperationalStatus == OperationalStatus.Up);

                foreach (var item in networks)
                {
                    if (item.NetworkInterfaceType == NetworkInterfaceType.Ppp
                        || item.NetworkInterfaceType == NetworkInterfaceType.Tunnel)
                    {
                        Log.Info($"{nameof(SystemVpnSearcher)}. Active vpn network interface. Name: {item.Name} Description: {item.Description}");
                        vpnConnections.Add(new VpnConnectivityModel(item.Name, item.Description, isConnected: true));
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, $"{nameof(FindConnectedVpnClients)} failed");
            }

            return vpnConnections;
        }
    }
}
