using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Dravolia.Client.Common.Networking;
using Dravolia.Client.Common.Threading;
using NETWORKLIST;
using Xunit;

namespace Dravolia.Client.Common.Tests
{
    public class NetworkDiscoveryManagerTests
    {
        [Fact]
        public async Task AsyncLock_AWaitThatTimesOutOrIsCancelledTakesNoLock()
        {
            // A fresh lock starts with one free slot, so CurrentCount is 1 when free and 0 when
            // held.
            var asyncLock = new AsyncLock();
            using (await asyncLock.LockAsync())
            {
                // Each wait below runs while the lock is held, so every one of them must fail.
                Assert.Throws<TimeoutException>(() => asyncLock.Lock(TimeSpan.FromMilliseconds(50)));
                await Assert.ThrowsAsync<TimeoutException>(() => asyncLock.LockAsync(TimeSpan.FromMilliseconds(50)).AsTask());
                // The token is already cancelled, so the wait fails at once instead of waiting.
                await Assert.ThrowsAnyAsync<OperationCanceledException>(() => asyncLock.LockAsync(new CancellationToken(true)).AsTask());
                // Still 0: no failed or cancelled wait took the lock or released it.
                Assert.Equal(0, asyncLock.CurrentCount);
            }

            // Releasing the held lock brings the count back to 1, which shows that no failed wait
            // left a second hold behind.
            Assert.Equal(1, asyncLock.CurrentCount);
        }

        [Fact]
        public void DisconnectOfAConnectionNotTrackedRaisesNothing()
        {
            var manager = new NetworkDiscoveryManager();
            var changed = new List<ConnectedNetwork>();
            manager.NetworkConnectivityChanged += (s, network) => changed.Add(network);

            // The handler is called through reflection with a new Guid, so the disconnect is for a
            // connection the manager never saw.
            typeof(NetworkDiscoveryManager).GetMethod("HandleNetworkListManagerNetworkConnectionConnectivityChanged", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(manager, new object[] { Guid.NewGuid(), NLM_CONNECTIVITY.NLM_CONNECTIVITY_DISCONNECTED });

            // The event may be raised on another thread. If nothing arrives within 500 ms, the
            // untracked disconnect is taken to have been ignored.
            Assert.False(SpinWait.SpinUntil(() => changed.Count > 0, 500));
        }
    }
}
