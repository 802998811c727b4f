/*
 * Extra device metadata; SystemFamily is written as "system_family" in JSON and left out when
 * null.
 */
using Newtonsoft.Json;

namespace Dravolia.Client.Common.Windows.DeviceDetails
{
    public class DeviceInfoMeta
    {
        [JsonProperty("system_family", NullValueHandling = NullValueHandling.Ignore)]
        public string SystemFamily { get; set; }
    }
}
