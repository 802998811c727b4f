using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Dravolia.Client.Common.Retry;
using Xunit;

namespace Dravolia.Client.Common.Tests
{
    public class RetryTests
    {
        /// <summary>
        /// Three tries with a 50 ms wait between tries.
        /// </summary>
        private static readonly RetryStrategy ThreeTries = new RetryStrategy(3, TimeSpan.FromMilliseconds(50));

        [Fact]
        public void Retry_RunsUntilLogicSucceeds_WaitingBetweenTries()
        {
            var calls = 0;
            var watch = Stopwatch.StartNew();

            new RetryExecutor(ThreeTries).Retry(() =>
            {
                if (++calls < 3) throw new InvalidOperationException();
            });

            Assert.Equal(3, calls);
            // Three tries mean two waits of 50 ms, about 100 ms in all. The bound of 90 leaves
            // room for timer coarseness.
            Assert.True(watch.ElapsedMilliseconds >= 90);
        }

        [Fact]
        public async Task GivingUp_RethrowsTheLastError_OrReportsFalseWhenSafe()
        {
            var calls = 0;
            Action failing = () => { calls++; throw new InvalidOperationException("try " + calls); };
            var executor = new RetryExecutor(ThreeTries);

            var error = Assert.Throws<InvalidOperationException>(() => executor.Retry(failing));
            // After the third failure, the exception from that last try is rethrown rather than
            // the first one.
            Assert.Equal("try 3", error.Message);
            // SafeRetry makes the same three tries but returns false instead of throwing.
            Assert.False(executor.SafeRetry(failing));
            Assert.False(await executor.SafeRetryAsync(() => Task.FromException(new InvalidOperationException())));
            // Retry and SafeRetry make three calls each: 3 + 3 = 6. The async lambda does not
            // touch calls.
            Assert.Equal(6, calls);
        }

        [Fact]
        public async Task CircuitExecutor_StopsAtTheExpectedResult_OrGivesUpAfterMaxTries()
        {
            var calls = 0;
            var circuit = new CircuitExecutor(4, TimeSpan.FromMilliseconds(10));

            // Execution stops once the result equals 2, which happens on the second call.
            Assert.True(circuit.Execute(() => ++calls, 2));
            Assert.Equal(2, calls);
            calls = 0;
            // "== 10" never holds within 4 tries, so it gives up after exactly 4 calls and returns
            // false.
            Assert.False(await circuit.ExecuteAsync(() => ++calls == 10, true));
            Assert.Equal(4, calls);
        }
    }
}
