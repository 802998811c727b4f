using System.Diagnostics;
using Dravolia.Client.Common.Infrastructure.Logs;

namespace Dravolia.Client.Common.Infrastructure.UriLauncher
{
    /// <summary>
    /// Opens links in the default browser.
    /// </summary>
    public class UrlLauncher
    {
        public void OpenInBrowser(string url, string source = null, string action = null)
        {
            // A null or blank URL is logged and ignored instead of being passed to Process.Start.
            if (string.IsNullOrWhiteSpace(url))
            {
                Log.Warning("No url to open in browser");
                return;
            }

            Log.Info($"Open in browser {url} (source: {source}, action: {action})");
            // The URL is logged before it is handed to the shell.
            Process.Start(url);
        }

        /// <summary>
        /// Only the source is logged with these links; action stays null.
        /// </summary>
        public void LaunchSupportUrl(string source) => OpenInBrowser(ApplicationGlobalUris.SupportUrl, source);

        public void LaunchDocumentationUrl(string source) => OpenInBrowser(ApplicationGlobalUris.DocumentationUrl, source);

        public void LaunchHowItWorksUrl(string source) => OpenInBrowser(ApplicationGlobalUris.HowItWorksUrl, source);

        public void LaunchTermsOfServiceUrl(string source) => OpenInBrowser(ApplicationGlobalUris.TermsOfServiceUrl, source);

        public void LaunchPrivacyPolicyUrl(string source) => OpenInBrowser(ApplicationGlobalUris.PrivacyPolicyUrl, source);

        public void LaunchOpenSourceAttributionsUrl(string source) => OpenInBrowser(ApplicationGlobalUris.OpenSourceAttributionsUrl, source);
    }
}
