using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Dravolia.Client.Common.Threading
{
    /// <summary>
    /// A SemaphoreSlim with one slot, used as a mutual-exclusion lock from both sync and async
    /// code. It isn't reentrant: a holder that locks again blocks on itself.
    /// </summary>
    [DebuggerDisplay("Current Count = {CurrentCount}")]
    public sealed class AsyncLock : IDisposable
    {
        /// <summary>
        /// Starts unlocked and allows only one holder at a time.
        /// </summary>
        private readonly SemaphoreSlim semaphore = new(initialCount: 1, maxCount: 1);

        /// <summary>
        ///     Gets the approximate number of threads that are allowed to enter this critical section.
        /// </summary>
        public int CurrentCount => semaphore.CurrentCount;

        /// <summary>
        ///     Blocks the current thread until it can enter the <see cref="AsyncLock" />.
        /// </summary>
        /// <returns>A <see cref="Releaser" /> that leaves this <see cref="AsyncLock" /> when disposed.</returns>
        public Releaser Lock()
        {
            semaphore.Wait();
            return new Releaser(@lock: this);
        }

        /// <summary>
        ///     Blocks the current thread until it can enter the <see cref="AsyncLock" />,
        ///     while observing a <see cref="CancellationToken" />.
        /// </summary>
        /// <returns>A <see cref="Releaser" /> that leaves this <see cref="AsyncLock" /> when disposed.</returns>
        public Releaser Lock(CancellationToken token)
        {
            semaphore.Wait(token);
            return new Releaser(@lock: this);
        }

        /// <summary>
        ///     Blocks the current thread until it can enter the <see cref="AsyncLock" />,
        ///     using a <see cref="TimeSpan" /> to measure the time interval.
        /// </summary>
        /// <returns>A <see cref="Releaser" /> that leaves this <see cref="AsyncLock" /> when disposed.</returns>
        public Releaser Lock(TimeSpan timeout)
        {
            if (!semaphore.Wait(timeout))
            {
                throw new TimeoutException();
            }
            return new Releaser(@lock: this);
        }

        /// <summary>
        ///     Blocks the current thread until it can enter the <see cref="AsyncLock" />, using a <see cref="TimeSpan" />
        ///     to measure the time interval, while observing a <see cref="CancellationToken" />.
        /// </summary>
        /// <returns>A <see cref="Releaser" /> that leaves this <see cref="AsyncLock" /> when disposed.</returns>
        public Releaser Lock(TimeSpan timeout, CancellationToken token)
        {
            if (!semaphore.Wait(timeout, token))
            {
                throw new TimeoutException();
            }
            return new Releaser(@lock: this);
        }

        /// <summary>
        ///     Asynchronously waits to enter the <see cref="AsyncLock" />.
        /// </summary>
        /// <returns>A task that will resolve into a <see cref="Releaser" /> when this <see cref="AsyncLock" /> is entered.</returns>
        public ValueTask<Releaser> LockAsync()
        {
            return LockWaitingHelper(semaphore.WaitAsync());
        }

        /// <summary>
        ///     Asynchronously waits to enter the <see cref="AsyncLock" />, while observing a <see cref="CancellationToken" />.
        /// </summary>
        /// <returns>A task that will resolve into a <see cref="Releaser" /> when this <see cref="AsyncLock" /> is entered.</returns>
        public ValueTask<Releaser> LockAsync(CancellationToken token)
        {
            return LockWaitingHelper(semaphore.WaitAsync(token));
        }

        /// <summary>
        ///     Asynchronously waits to enter the <see cref="AsyncLock" />, using a <see cref="TimeSpan" />
        ///     to measure the time interval.
        /// </summary>
        /// <returns>A task that will resolve into a <see cref="Releaser" /> when this <see cref="AsyncLock" /> is entered.</returns>
        public ValueTask<Releaser> LockAsync(TimeSpan timeout)
        {
            return LockWaitingHelper(semaphore.WaitAsync(timeout));
        }

        /// <summary>
        ///     Asynchronously waits to enter the <see cref="AsyncLock" />, using a <see cref="TimeSpan" />
        ///     to measure the time interval, while observing a <see cref="CancellationToken" />.
        /// </summary>
        /// <returns>A task that will resolve into a <see cref="Releaser" /> when this <see cref="AsyncLock" /> is entered.</returns>
        public ValueTask<Releaser> LockAsync(TimeSpan timeout, CancellationToken token)
        {
            return LockWaitingHelper(semaphore.WaitAsync(timeout, token));
        }

        private async ValueTask<Releaser> LockWaitingHelper(Task waitTask)
        {
            // Fast path. When the semaphore was free, the wait task has already run to completion,
            // so no thread switch is made. A cancelled wait takes the path below and throws there.
            if (waitTask.Status == TaskStatus.RanToCompletion)
            {
                return Entered(waitTask);
            }

            // Moves off the caller's synchronization context before waiting, so completing the
            // wait doesn't post back to that context.
            await ContextEx.SwitchToThreadPool();
            await waitTask;

            return Entered(waitTask);
        }

        /// <summary>
        /// A timed wait that ran out yields false and took no slot, so no Releaser is handed out.
        /// </summary>
        private Releaser Entered(Task waitTask)
        {
            if (waitTask is Task<bool> { Result: false })
            {
                throw new TimeoutException();
            }

            return new Releaser(@lock: this);
        }

        #region IDisposable Members

        public void Dispose()
        {
            semaphore.Dispose();
        }

        #endregion

        /// <summary>
        /// Disposing releases the slot taken by the matching Lock call. A default Releaser holds no
        /// lock and does nothing.
        /// </summary>
        public readonly struct Releaser : IDisposable
        {
            private readonly AsyncLock sync;

            internal Releaser(AsyncLock @lock)
            {
                sync = @lock;
            }

            public void Dispose()
            {
                // Releases only when no slot is free. With maxCount 1, a Release at count 1 would
                // throw SemaphoreFullException, so disposing twice in a row doesn't throw.
                if (sync?.semaphore.CurrentCount == 0)
                {
                    sync?.semaphore.Release();
                }
            }
        }
    }
}
