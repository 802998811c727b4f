/*
 * Calls a function again until it returns the expected value or the tries run out, waiting
 * Interval after each miss. Execute blocks the thread during the wait, and ExecuteAsync awaits it
 * instead. With MaxTries 3 and a function that never matches, the function runs three times and a
 * wait follows each miss, the last one included. With MaxTries of zero or less, the function never
 * runs and the result is false.
 */
using System;
using System.Threading.Tasks;

namespace Dravolia.Client.Common.Retry
{
    public class CircuitExecutor
    {
        public CircuitExecutor(int triesCount, TimeSpan interval)
        {
            MaxTries = triesCount;
            Interval = interval;
        }

        public int MaxTries { get; private set; }
        public TimeSpan Interval { get; private set; }

        public bool Execute<T>(Func<T> logic, T expectedResult)
        {
            var currentTry = 0;
            while (currentTry < MaxTries)
            {
                currentTry++;
                if (logic.Invoke().Equals(expectedResult))
                    return true;

                Task.Delay(Interval).Wait();

            }
            return false;
        }

        public async Task<bool> ExecuteAsync<T>(Func<T> logic, T expectedResult)
        {
            var retries = 0;
            while (retries < MaxTries)
            {
                retries++;
                if (logic.Invoke().Equals(expectedResult))
                    return true;

                await Task.Delay(Interval).ConfigureAwait(false);
            }
            return false;
        }
    }
}
