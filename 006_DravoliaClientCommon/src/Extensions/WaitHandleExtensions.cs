/*
 * Lets code await a WaitHandle without blocking a thread. Each call checks the handle's state, the
 * timeout and the token first, then registers a one-shot thread-pool wait whose callback completes
 * a TaskCompletionSource. The result is true when the handle is signalled and false on timeout;
 * cancelling the token cancels the task. The registration, and the token registration if any, are
 * disposed once the awaited task finishes.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Dravolia.Client.Common.Extensions
{
    public static class WaitHandleExtensions
    {
        public static Task WaitOneAsync(this WaitHandle handle)
        {
            // Waits with no timeout; the bool result is dropped because only a signal can complete
            // it.
            return WaitOneAsync(handle, Timeout.InfiniteTimeSpan);
        }

        public static Task<bool> WaitOneAsync(this WaitHandle handle, TimeSpan timeout)
        {
            return WaitOneAsync(handle, timeout, CancellationToken.None);
        }

        public static Task<bool> WaitOneAsync(this WaitHandle handle, TimeSpan timeout, CancellationToken cancellationToken)
        {
            // Fast path: WaitOne(0) checks without blocking, so a handle that is already signalled
            // completes at once with true.
            if (handle.WaitOne(0)) {
                return Task.FromResult(true);
            }
            if (timeout == TimeSpan.Zero) {
                return Task.FromResult(false);
            }
            // A token that is already cancelled yields false here, not a cancelled task; only
            // cancellation during the wait produces one.
            if (cancellationToken.IsCancellationRequested) {
                return Task.FromResult(false);
            }
            // CancellationToken.None cannot be cancelled, so that case skips the token
            // registration entirely.
            if (cancellationToken.CanBeCanceled) {
                return WaitInternalAsync(handle, timeout, cancellationToken);
            }
            return WaitInternalAsync(handle, timeout);
        }

        private static async Task<bool> WaitInternalAsync(WaitHandle handle, TimeSpan timeout, CancellationToken token)
        {
            var tcs = new TaskCompletionSource<bool>();

            // Both the timer callback and the token may try to complete tcs; Try* methods make the
            // second one a no-op. When the token wins, the await throws TaskCanceledException and
            // the using blocks still unregister.
            using (new ThreadPoolRegistration(handle, timeout, tcs))
            using (token.Register(
                       state => ((TaskCompletionSource<bool>) state).TrySetCanceled(),
                       tcs)) {

                return await tcs.Task.ConfigureAwait(false);
            }
        }

        private static async Task<bool> WaitInternalAsync(WaitHandle handle, TimeSpan timeout)
        {
            var tcs = new TaskCompletionSource<bool>();

            using (new ThreadPoolRegistration(handle, timeout, tcs)) {
                return await tcs.Task.ConfigureAwait(false);
            }
        }

        private sealed class ThreadPoolRegistration : IDisposable
        {
            private readonly RegisteredWaitHandle registeredWaitHandle;

            public ThreadPoolRegistration(WaitHandle handle, TimeSpan timeout, TaskCompletionSource<bool> tcs)
            {
                // The wait fires once. The callback sets !timedOut, so a signal gives true and the
                // timeout gives false.
                registeredWaitHandle = ThreadPool.RegisterWaitForSingleObject(
                    handle,
                    (state, timedOut) => ((TaskCompletionSource<bool>) state).TrySetResult(!timedOut),
                    tcs,
                    timeout,
                    executeOnlyOnce: true);
            }

            /// <summary>
            /// Unregister(null) stops further callbacks without signalling any handle on
            /// completion.
            /// </summary>
            public void Dispose()
            {
                registeredWaitHandle.Unregister(null);
            }
        }
    }
}
