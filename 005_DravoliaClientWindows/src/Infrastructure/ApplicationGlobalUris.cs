/*
 * Product web addresses kept as compile-time constants; several share a host, so moving a site
 * means editing each constant that uses it and rebuilding any assembly that compiled them in.
 */
namespace Dravolia.Client.Windows.Infrastructure
{
    public static class ApplicationGlobalUris
    {
        public const string HomePageUrl = "https://www.product.example";
        public const string PrivacyPolicyUrl = "https://www.product.example/privacy";
        public const string TermsOfServiceUrl = "https://www.product.example/terms/user";
        public const string DownloadPageUrl = "https://get.product.example/";
        public const string SupportUrl = "https://product.example/support";
        public const string DocumentationUrl = "https://docs.product.example";
        public const string HowItWorksUrl = "https://docs.product.example/docs/how-it-works";
    }
}
