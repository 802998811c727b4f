/*
 * Polls the service every 20 seconds through GetConnectionStatus and starts a reconnection when
 * the call throws.
 */
using System;
using System.Threading;
using Dravolia.Client.Common.Infrastructure.Logs;

namespace Dravolia.Client.Windows.Connection.Service
{
    public class ServiceKeepAliveMonitor
    {
        private readonly ServiceCommunication serviceCommunication;
        /// <summary>
        /// In milliseconds: 20 * 1000 = 20,000 ms, the delay before each check.
        /// </summary>
        private int checkServiceInterval = 20 * 1000;
        private Timer timer;

        public ServiceKeepAliveMonitor(ServiceCommunication serviceCommunication)
        {
            this.serviceCommunication = serviceCommunication;

            // Set with a due time only and no period. Each callback rearms the timer at its end,
            // so checks never overlap, even when a reconnection takes a while.
            timer = new Timer(CheckServiceConnectionTimerHandle, null, checkServiceInterval, Timeout.Infinite);
        }

        private void CheckServiceConnectionTimerHandle(object state)
        {
            try
            {
                serviceCommunication.GetConnectionStatus();
            }
            catch (Exception e)
            {
                Log.Warning($"{nameof(CheckServiceConnectionTimerHandle)} service exception. {e.GetType()} {e.Message}");
                serviceCommunication.TryReconnectServiceComunication();
            }

            timer.Change(checkServiceInterval, Timeout.Infinite);
        }
    }
}
