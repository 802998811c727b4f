/*
 * Top-level configuration holding controller settings and SD-WAN settings.
 */
namespace Dravolia.Client.Common.Data.Config
{
    public class ConfigData
    {
        public ControllerData Controller { get; set; }

        public SdwanConfigData SdwanConfig { get; set; }
    }
}
