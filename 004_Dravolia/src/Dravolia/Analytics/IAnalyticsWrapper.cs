/*
 * Declares an analytics contract that is configured with platform and backend settings, sends
 * browser DLP events with network and device details, and takes a URL and auth token.
 */
using System.Runtime.InteropServices;
using Dravolia.Client.Common.Data.BrowserExtension;
using Dravolia.Client.Common.Data.SD;

namespace Dravolia.Analytics;

public interface IAnalyticsWrapper
{
    /// <summary>
    /// The result is marshalled as a single byte when this interface crosses an interop boundary.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    bool Initialize(AnalyticsPlatformConfig platformConfig, AnalyticsBackendConfig backendConfig);

    void SendDlpEvent(BrowserDlpEvent dlpEvent, NetworkInfo networkInfo, AnalyticsDeviceInfo deviceInfo);

    void SetAnalyticsUrl(string url);
    void SetAnalyticsAuthToken(string token);
}
