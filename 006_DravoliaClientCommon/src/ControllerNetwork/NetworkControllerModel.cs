/*
 * Keeps a controller URL and a network name, both lowercased when the object is built, and
 * combines them into one per-network controller address.
 */
using System;

namespace Dravolia.Client.Common.ControllerNetwork
{
    public class NetworkControllerModel
    {
        public string ControllerUrl { get; }

        public string NetworkName { get; }

        public NetworkControllerModel(string controllerUrl, string newtworkName)
        {
            ControllerUrl = controllerUrl.ToLowerInvariant();
            NetworkName = newtworkName.ToLowerInvariant();
        }

        public Uri GenerateControllerUrl()
        {
            var uriBuilder = new UriBuilder(ControllerUrl.Trim())
            {
                Host = NetworkName.Trim() + '.' + new UriBuilder(ControllerUrl.Trim()).Host
            };

            return uriBuilder.Uri;
        }
    }
}
