/*
 * Holds a single error flag and message and announces every change through ErrorStatusChanged. An
 * error is cleared automatically by a one-shot 30-second timer.
 */
using System;
using Dravolia.Client.Common.Infrastructure.Logs;
using System.Threading;

namespace Dravolia.Client.Windows.Services
{
    public class ErrorService
    {
        public bool IsErrorStatus { get; private set; }

        public string Message { get; private set; }

        private readonly Timer timer;

        public event Action<ErrorServiceEventArgs> ErrorStatusChanged;

        public ErrorService()
        {
            IsErrorStatus = false;
            // The Timer constructor that takes only a callback leaves the timer stopped until
            // SetErrorStatus schedules it.
            timer = new Timer(RemoveErrorStatus);
        }

        /// <summary>
        /// Runs on a thread-pool thread, so ErrorStatusChanged handlers for the automatic clear are
        /// not called on the UI thread.
        /// </summary>
        private void RemoveErrorStatus(object state)
        {
            IsErrorStatus = false;
            Message = null;
            ErrorStatusChanged?.Invoke(new ErrorServiceEventArgs() {IsErrorStatus = IsErrorStatus, Message = Message});
        }

        /// <summary>
        /// An error set at 0 s and another set at 20 s stay visible until 50 s, because the second
        /// call reschedules the timer.
        /// </summary>
        public void SetErrorStatus(bool error, string message = null)
        {
            IsErrorStatus = error;
            Message = message;
            Log.Info($"SetErrorStatus. Message = {message}");
            ErrorStatusChanged?.Invoke(new ErrorServiceEventArgs(){IsErrorStatus = IsErrorStatus, Message = message});
            if (IsErrorStatus)
            {
                // Each new error restarts a 30-second countdown. An infinite period makes it fire
                // only once.
                timer.Change(TimeSpan.FromSeconds(30), Timeout.InfiniteTimeSpan);
            }
        }
    }

    public class ErrorServiceEventArgs
    {
        public bool IsErrorStatus { get; set; }
        public string Message { get; set; }
    }
}
