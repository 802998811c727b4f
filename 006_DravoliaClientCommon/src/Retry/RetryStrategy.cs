/*
 * Holds the attempt limit and the wait interval that RetryExecutor reads. The interval can be
 * given in seconds, so 1.5 becomes a 1.5-second TimeSpan, and it can still be changed later.
 */
using System;

namespace Dravolia.Client.Common.Retry
{
    public class RetryStrategy
    {
        public RetryStrategy(int maxRetries, double intervalSeconds) 
            :this(maxRetries, TimeSpan.FromSeconds(intervalSeconds))
        { }

        public RetryStrategy(int maxRetries, TimeSpan interval)
        {
            MaxRetries = maxRetries;
            Interval = interval;
        }

        public int MaxRetries { get; private set; }
        public TimeSpan Interval { get; set; }
    }
}
