/*
 * Splits a full network address at its first dot: the label before the dot becomes the network
 * name, and the rest becomes an https controller URL.
 */
using System;

namespace Dravolia.Client.Common.ControllerNetwork
{
    public class NetworkParser
    {
        public static NetworkControllerModel Parse(string fullNetworkUrl)
        {
            if (String.IsNullOrWhiteSpace(fullNetworkUrl)) {
                return null;
            }

            fullNetworkUrl = fullNetworkUrl.Trim();

            int delimiterIndex = fullNetworkUrl.IndexOf('.');

            // An index of -1 (no dot) or 0 (leading dot) leaves no network name, so the caller
            // gets null.
            if (delimiterIndex <= 0) {
                return null;
            }

            string networkName = fullNetworkUrl.Substring(0, delimiterIndex);
            const string scheme = "https://";
            string controllerUrl = $"{scheme}{fullNetworkUrl.Substring(delimiterIndex + 1)}";

            return new NetworkControllerModel(controllerUrl, networkName);
        }
    }
}
