/*
 * Check kinds: detecting another running VPN and validating the network.
 */
namespace Dravolia.Client.Common.PreconnectionChecks
{
    public enum PreconnectionCheckType
    {
        AnotherVpnIsRunning,
        NetworkValidation
    }
}
