namespace Dravolia.Client.Common.Data.Sdwan
{
    /// <summary>
    /// Each callback carries a single string.
    /// </summary>
    public delegate void OAuthRequiredDelegate(string url);

    public delegate void LocalProxyConfigDelegate(string proxyConfig);

    public delegate void AnalyticsDelegate(string value);
}
