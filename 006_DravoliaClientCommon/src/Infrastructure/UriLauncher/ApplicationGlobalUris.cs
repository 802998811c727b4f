/*
 * Fixed public web addresses the app can open: home, privacy policy, terms, download, support and
 * documentation pages. Being const strings, their values are compiled into calling assemblies, so
 * changing one requires rebuilding those callers.
 */
namespace Dravolia.Client.Common.Infrastructure.UriLauncher
{
    public static class ApplicationGlobalUris
    {
        public const string HomePageUrl = "https://www.vendor.example";
        public const string PrivacyPolicyUrl = "https://www.vendor.example/privacy";
        public const string TermsOfServiceUrl = "https://www.vendor.example/terms/user";
        public const string DownloadPageUrl = "https://get.vendor.example/";
        public const string SupportUrl = "https://vendor.example/support";
        public const string DocumentationUrl = "https://docs.vendor.example";
        public const string HowItWorksUrl = "https://docs.vendor.example/docs/how-it-works";
        public const string OpenSourceAttributionsUrl = "https://docs.vendor.example/docs/open-source-attributions";
    }
}
