/*
 * Awaitable that resumes the awaiting method on a thread-pool thread. When the caller is already
 * on a pool thread and alwaysYield is false, IsCompleted is true and the await continues inline
 * without queuing. Otherwise the continuation is queued to the pool, and the unsafe variant skips
 * flowing the execution context.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Dravolia.Client.Common.Threading
{
    public readonly struct SwitchToThreadPool : ICriticalNotifyCompletion
    {
        private readonly bool alwaysYield;

        public SwitchToThreadPool(bool alwaysYield)
        {
            this.alwaysYield = alwaysYield;
        }

        public bool IsCompleted => !alwaysYield && Thread.CurrentThread.IsThreadPoolThread;

        public void OnCompleted(Action continuation)
        {
            ThreadPool.QueueUserWorkItem(Callback, continuation);
        }

        public void UnsafeOnCompleted(Action continuation)
        {
            ThreadPool.UnsafeQueueUserWorkItem(Callback, continuation);
        }
        
        private static readonly WaitCallback Callback = state => (state as Action)?.Invoke();
        public SwitchToThreadPool GetAwaiter() => this;
        public void GetResult() { }
    }
}
