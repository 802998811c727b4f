/*
 * Serializes the system family as system_family with Newtonsoft, leaving the key out when it is
 * null.
 */
using Newtonsoft.Json;

namespace Dravolia.Client.Common.Data
{
    public class DeviceInfoMeta
    {
        [JsonProperty("system_family", NullValueHandling = NullValueHandling.Ignore)]
        public string SystemFamily { get; set; }
    }
}
