/*
 * A preconnection check that fails when any injected VPN searcher reports a connected client. It
 * first moves off the caller's context, then asks the searchers in order. The first searcher with
 * a hit throws, so later searchers are never asked.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dravolia.Client.Common.PreconnectionChecks.Exceptions;
using Dravolia.Client.Common.PreconnectionChecks.VpnDetection;
using Dravolia.Client.Common.Threading;

namespace Dravolia.Client.Common.PreconnectionChecks
{
    public class AnotherVpnIsRunningCheck : IPreconnectionCheck
    {
        private IEnumerable<IVpnSearcher> vpnSearchers;

        public AnotherVpnIsRunningCheck(IEnumerable<IVpnSearcher> vpnSearchers)
        {
            this.vpnSearchers = vpnSearchers;
        }

        public PreconnectionCheckType CheckType => PreconnectionCheckType.AnotherVpnIsRunning;

        public async Task ExecuteAsync()
        {
            await ContextEx.SwitchToThreadPool();
            foreach (var vpnSearcher in vpnSearchers)
            {
                // Only entries flagged as connected count. Their names are joined with commas into
                // the exception details: two hits named A and B give "A,B".
                var connectedVpns = vpnSearcher.FindConnectedVpnClients().Where(x => x.IsConnected).ToList();
                if (connectedVpns.Any())
                {
                    var details = string.Join(",", connectedVpns.Select(x => x.Name));

                    throw new PreconnectionException(CheckType, "Another VPN detected.", details);
                }
            }
        }
    }
}
