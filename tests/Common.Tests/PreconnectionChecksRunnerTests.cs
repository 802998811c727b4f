using System.Collections.Generic;
using System.Threading.Tasks;
using Dravolia.Client.Common.PreconnectionChecks;
using Dravolia.Client.Common.PreconnectionChecks.Exceptions;
using Dravolia.Client.Common.PreconnectionChecks.VpnDetection;
using Xunit;

namespace Dravolia.Client.Common.Tests
{
    public class PreconnectionChecksRunnerTests
    {
        /// <summary>
        /// Every searcher appends to one shared list, so the list records the order of calls across
        /// all checks.
        /// </summary>
        private class Searcher : IVpnSearcher
        {
            public List<string> Calls;
            public VpnConnectivityModel[] Found;

            public IEnumerable<VpnConnectivityModel> FindConnectedVpnClients()
            {
                // The name carries the number of calls made before it: the first call logs
                // "Searcher0", the second "Searcher1".
                Calls.Add(nameof(Searcher) + Calls.Count);
                return Found;
            }
        }

        private class Factory : ICheckRunnerFactory
        {
            public IEnumerable<IPreconnectionCheck> Checks;
            public IEnumerable<IPreconnectionCheck> GetPreconnectionChecks(PreconnectionConfig config) => Checks;
        }

        [Fact]
        public async Task RunsChecksInOrderAndStopsAtTheFirstFailure()
        {
            var calls = new List<string>();
            var clean = new Searcher { Calls = calls, Found = new VpnConnectivityModel[0] };
            var vpn = new Searcher
            {
                Calls = calls,
                Found = new[] { new VpnConnectivityModel("tap0", false), new VpnConnectivityModel("A", true), new VpnConnectivityModel("B", true) }
            };
            // "never" appears in the second and third checks. Any entry beyond two in the list
            // would mean a search ran after the first failure.
            var never = new Searcher { Calls = calls, Found = new VpnConnectivityModel[0] };
            var factory = new Factory
            {
                Checks = new[]
                {
                    new AnotherVpnIsRunningCheck(new[] { clean }),
                    new AnotherVpnIsRunningCheck(new[] { vpn, never }),
                    new AnotherVpnIsRunningCheck(new[] { never })
                }
            };

            // The runner takes the checks from the factory and throws the first failure as a
            // PreconnectionException.
            var error = await Assert.ThrowsAsync<PreconnectionException>(() => new PreconnectionChecksRunner(factory).Start(new PreconnectionConfig()));

            Assert.Equal(PreconnectionCheckType.AnotherVpnIsRunning, error.PreconnectionCheckType);
            Assert.Equal("A,B", error.Details);
            // Two calls in total. The second check stops at the searcher that found VPNs, and the
            // third check never runs.
            Assert.Equal(new[] { "Searcher0", "Searcher1" }, calls);
        }
    }
}
