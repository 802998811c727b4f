/*
 * Finds currently connected VPN clients, returned as VpnConnectivityModel entries.
 */
using System.Collections.Generic;
using Dravolia.Client.Common.PipeService.Contracts;

namespace Dravolia.Client.Common.PreconnectionChecks.VpnDetection
{
    public interface IVpnSearcher
    {
        IEnumerable<VpnConnectivityModel> FindConnectedVpnClients();
    }
}
