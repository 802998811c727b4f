/*
 * Runs an action again after it throws, up to the strategy's MaxRetries attempts, waiting Interval
 * between attempts. Retry and RetryAsync rethrow the last exception once the attempts are used up,
 * while the Safe variants return false instead. A successful attempt gives true. The Func<Task>
 * overloads await the task, so a fault inside it counts as a failure, while the Action overloads
 * catch only what the action throws synchronously.
 */
using System;
using System.Threading.Tasks;

namespace Dravolia.Client.Common.Retry
{
    public class RetryExecutor
    {
        RetryStrategy retryStrategy;

        public RetryExecutor(RetryStrategy retryStrategy)
        {
            this.retryStrategy = retryStrategy;
        }

        public void Retry(Action logic)
        {
            this.RetryInternal(logic, true);
        }
        public bool SafeRetry(Action logic)
        {
            return this.RetryInternal(logic, false);
        }
        public async Task RetryAsync(Action logic)
        {
            await this.RetryAsyncInternal(logic, true);
        }
        public async Task RetryAsync(Func<Task> logic)
        {
            await this.RetryAsyncInternal(logic, true);
        }
        public async Task<bool> SafeRetryAsync(Action logic)
        {
           return await this.RetryAsyncInternal(logic, false);
        }
        public async Task<bool> SafeRetryAsync(Func<Task> logic)
        {
            return await this.RetryAsyncInternal(logic, false);
        }

        /// <summary>
        /// Example with MaxRetries 3: attempt 1 throws, then a wait; attempt 2 throws, then a wait;
        /// attempt 3 throws and is rethrown or turned into false, with no final wait. With
        /// MaxRetries of zero or less, nothing runs and the result is true.
        /// </summary>
        private bool RetryInternal(Action logic, bool trowException)
        {
            var retries = 0;
            while (retries < this.retryStrategy.MaxRetries)
            {
                try
                {
                    retries++;
                    logic.Invoke();
                    break;
                }
                catch (Exception)
                {
                    // retries is raised before the call, so it equals MaxRetries exactly when the
                    // final attempt fails.
                    if (retries == this.retryStrategy.MaxRetries)
                    {
                        if (trowException)
                        {
                            throw;
                        }
                        else
                        {
                            return false;
                        }
                    }


                    // Blocks the calling thread for the interval between attempts.
                    Task.Delay(this.retryStrategy.Interval).Wait();
                }
            }
            return true;
        }

        private async Task<bool> RetryAsyncInternal(Action logic, bool trowException)
        {
            var retries = 0;
            while (retries < this.retryStrategy.MaxRetries)
            {
                try
                {
                    retries++;
                    logic.Invoke();
                    break;
                }
                catch (Exception)
                {
                    if (retries == this.retryStrategy.MaxRetries)
                    {
                        if (trowException)
                        {
                            throw;
                        }
                        else
                        {
                            return false;
                        }
                    }

                    // The wait is awaited rather than blocking, but the action itself still runs
                    // synchronously on the caller's thread.
                    await Task.Delay(this.retryStrategy.Interval);
                }
            }
            return true;
        }

        private async Task<bool> RetryAsyncInternal(Func<Task> logic, bool trowException)
        {
            var retries = 0;
            while (retries < this.retryStrategy.MaxRetries)
            {
                try
                {
                    retries++;
                    // Awaiting the task here is what makes an asynchronous fault of the returned
                    // task count as a failed attempt.
                    await logic.Invoke();
                    break;
                }
                catch (Exception)
                {
                    if (retries == this.retryStrategy.MaxRetries)
                    {
                        if (trowException)
                        {
                            throw;
                        }
                        else
                        {
                            return false;
                        }
                    }

                    await Task.Delay(this.retryStrategy.Interval);
                }
            }
            return true;
        }
    }
}
