namespace Dravolia.Client.Common.Settings
{
    /// <summary>
    /// The network interface driver the engine's tunnel runs on.
    /// </summary>
    public enum TunDriverType
    {
        WINTUN
    }
}
