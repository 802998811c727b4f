using System.ServiceModel;

namespace Dravolia.Client.Windows.Communication
{
    public class CommunicationClient
    {
        /// <summary>
        /// Returns a proxy and does not connect here; a missing endpoint only shows up on the first
        /// call.
        /// </summary>
        public static T Open<T>(string endpointName)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(
                new NetNamedPipeBinding(),
                new EndpointAddress("net.pipe://localhost/" + endpointName)
            );
            return factory.CreateChannel();
        }
    }
}
