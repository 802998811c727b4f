using System;
using System.Diagnostics;
using System.Web;
using Dravolia.Client.Common.Infrastructure.Logs;

namespace Dravolia.Client.Common.Infrastructure.UriLauncher
{
    /// <summary>
    /// Opens links in the default browser. A source (the place in the app the link is opened
    /// from) and an action are added to the link as its utm_source and utm_medium values.
    /// </summary>
    public class UrlLauncher
    {
        public void OpenInBrowser(string url, string source = null, string action = null)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                Log.Warning("No url to open in browser");
                return;
            }

            if (source != null)
            {
                var builder = new UriBuilder(url);
                var query = HttpUtility.ParseQueryString(builder.Query);
                query["utm_source"] = source;
                if (action != null)
                    query["utm_medium"] = action;
                builder.Query = query.ToString();
                url = builder.Uri.ToString();
            }

            Log.Info($"Open in browser {url}");
            Process.Start(url);
        }

        public void LaunchSupportUrl(string source) => OpenInBrowser(ApplicationGlobalUris.SupportUrl, source);

        public void LaunchDocumentationUrl(string source) => OpenInBrowser(ApplicationGlobalUris.DocumentationUrl, source);

        public void LaunchHowItWorksUrl(string source) => OpenInBrowser(ApplicationGlobalUris.HowItWorksUrl, source);

        public void LaunchTermsOfServiceUrl(string source) => OpenInBrowser(ApplicationGlobalUris.TermsOfServiceUrl, source);

        public void LaunchPrivacyPolicyUrl(string source) => OpenInBrowser(ApplicationGlobalUris.PrivacyPolicyUrl, source);

        public void LaunchOpenSourceAttributionsUrl(string source) => OpenInBrowser(ApplicationGlobalUris.OpenSourceAttributionsUrl, source);
    }
}
