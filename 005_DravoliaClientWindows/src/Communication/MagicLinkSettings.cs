/*
 * Holds the network name taken from a magic link and sent across the pipe.
 */
namespace Dravolia.Client.Windows.Communication
{
    public class MagicLinkSettings
    {
        public string NetworkName { get; set; }
    }
}
