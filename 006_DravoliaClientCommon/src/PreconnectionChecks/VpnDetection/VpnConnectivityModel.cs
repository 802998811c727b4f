/*
 * Record of one detected VPN: its name, its description and whether it is connected. The
 * properties are set only through the constructors. The two-argument constructor sets the
 * description to an empty string.
 */
namespace Dravolia.Client.Common.PreconnectionChecks.VpnDetection
{
    public class VpnConnectivityModel
    {
        public VpnConnectivityModel(string name, bool isConnected) : this(name, string.Empty, isConnected)
        {
        }
        public VpnConnectivityModel(string name, string description,  bool isConnected)
        {
            Name = name;
            Description = description;
            IsConnected = isConnected;
        }

        public string Name { get; private set; }
        public string Description { get; private set; }
        public bool IsConnected { get; private set; }
    }
}
