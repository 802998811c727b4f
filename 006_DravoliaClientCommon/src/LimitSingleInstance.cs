using System;
using System.Threading;
using Dravolia.Client.Common.Extensions;

namespace Dravolia.Client.Common
{
    /// <summary>
    /// Uses a named auto-reset event to allow one running copy. The process that creates the event
    /// owns it, and any later process signals it so the owner raises SecondInstanceStart.
    /// </summary>
    public sealed class LimitSingleInstance : IDisposable
    {
        public LimitSingleInstance(string instanceId)
        {
            if (string.IsNullOrWhiteSpace(instanceId))
            {
                throw new ArgumentException("Instance ID can't be null or empty.", nameof(instanceId));
            }

            // If the event exists but can't be opened, _isOwned stays false, so this copy counts
            // as a second instance and runs no event loop.
            try
            {
                // createdNew is true only when this call created the event. An existing event with the
                // same name makes this process a second instance.
                _autoResetEvent = new EventWaitHandle(false, EventResetMode.AutoReset, instanceId, out bool createdNew);
                _isOwned = createdNew;

                if (!_isOwned)
                {
                    // Wakes the owner's event loop once. Being auto-reset, the event releases
                    // exactly one wait per Set.
                    _autoResetEvent.Set();
                }
            }
            catch (WaitHandleCannotBeOpenedException)
            {
                // The named event handle only should be used to signal to the running instance
                return;
            }

            // Listen for signal from other instances
            if (_isOwned)
            {
                // Started without awaiting. It loops until Dispose cancels _cts, and each signal
                // raises SecondInstanceStart once.
                RunEventLoopAsync();
            }
        }

        ~LimitSingleInstance()
        {
            Dispose(false);
        }

        public event EventHandler SecondInstanceStart;

        private readonly EventWaitHandle _autoResetEvent;
        private readonly bool _isOwned;
        private readonly CancellationTokenSource _cts = new();

        private async void RunEventLoopAsync()
        {
            while (!_cts.IsCancellationRequested)
            {
                try
                {
                    await _autoResetEvent.WaitOneAsync(Timeout.InfiniteTimeSpan, _cts.Token);
                    SecondInstanceStart?.Invoke(this, EventArgs.Empty);
                }
                catch
                {
                    //ignore exceptions
                }
            }
        }

        /// <summary>
        ///     Check if the instace is already running
        /// </summary>
        /// <returns>true if other instances of the instance are already running</returns>
        public bool IsAnotherInstanceRunning()
        {
            return !_isOwned;
        }

        private void Dispose(bool disposing)
        {
            // The finalizer path leaves the token source and the handle alone.
            if (!disposing)
            {
                return;
            }

            _cts.Cancel();
            _cts.Dispose();
            _autoResetEvent?.Dispose();
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
