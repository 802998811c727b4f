/*
 * Hosts a WCF service of implementation type T on a local named pipe and keeps the host in a
 * field. Opening is retried through RetryExecutor with RetryStrategy(3, 1d). The listed WCF
 * exceptions are logged and swallowed; any other exception propagates to the caller.
 */
using System;
using System.ServiceModel;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Common.Retry;

namespace Dravolia.Client.Windows.Communication
{
    public class CommunicationServer
    {
        private ServiceHost serviceHost;

        public void Listen<T>(string endpoint) where T : IMagicLinkServiceContract
        {
            var retryExecutor = new RetryExecutor(new RetryStrategy(3, 1d));
            try 
            {
               retryExecutor.Retry(() =>
               {
                    // Each attempt builds a fresh ServiceHost, because a host whose Open failed
                    // cannot be opened again.
                    serviceHost = new ServiceHost(
                        typeof(T),
                        new Uri("net.pipe://localhost")
                    );
                    serviceHost.AddServiceEndpoint(
                        typeof(IMagicLinkServiceContract),
                        new NetNamedPipeBinding(),
                        endpoint
                    );
                    serviceHost.Open();
                });
            }
            catch (Exception ex) when (ex is InvalidOperationException ||
                                       ex is ObjectDisposedException ||
                                       ex is CommunicationObjectFaultedException ||
                                       ex is TimeoutException)
            {
                // Listen returns normally after this, so the app keeps running with no pipe
                // endpoint open.
                Log.Error("ServiceHost could not be open", ex);
                return;
            }
        }
    }
}
