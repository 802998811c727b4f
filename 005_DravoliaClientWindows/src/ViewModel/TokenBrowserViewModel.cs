/*
 * Backs the token browser window. It holds the starting address and tracks each address the
 * browser navigates to through the BrowserNavigating command. When a navigation reaches the
 * registered OAuth listener's callback address, it parses the query string into a
 * TokenResponseModel that callers read from TokenResponse.
 */
namespace Dravolia.Client.Windows.ViewModel
{
    using System;

    using System.Collections.Specialized;
    using System.Web;
    using Dravolia.Client.Common.Extensions;
    using Dravolia.Client.Windows.Models;
    using Dravolia.Client.Windows.Services.Auth;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using GalaSoft.MvvmLight.Ioc;

    public class TokenBrowserViewModel : ViewModelBase
    {
        private TokenResponseModel tokenResponse;
        public TokenResponseModel TokenResponse
        {
            get => this.tokenResponse;
            set => this.Set(() => this.TokenResponse, ref this.tokenResponse, value);
        }

        private string url;
        public string Url
        {
            get => this.url;
            private set => this.Set(() => this.Url, ref this.url, value);
        }

        private string navigationUrl;
        public string NavigationUrl
        {
            get => this.navigationUrl;
            private set => this.Set(() => this.NavigationUrl, ref this.navigationUrl, value);
        }

        public RelayCommand<Uri> BrowserNavigating { get; private set; }

        public TokenBrowserViewModel(string url)
        {
            this.BrowserNavigating = new RelayCommand<Uri>(this.BrowserNavigatingHandler);
            // Both start at the auth URL; Url never changes afterward, while NavigationUrl follows
            // every navigation.
            this.NavigationUrl = this.Url = url;
        }

        /// <summary>
        /// Browser Navigating
        /// </summary>
        private void BrowserNavigatingHandler(Uri uri)
        {
            this.NavigationUrl = uri.ToString();

            // The listener is resolved from the container on each navigation, and its Url must be
            // absolute or the Uri constructor throws.
            string callBackUrl = SimpleIoc.Default.GetInstance<IOAuthListener>().Url;
            // Only an address whose scheme, host, port and path are the listener's callback address
            // is treated as the callback; its query may carry anything.
            if (string.Equals(uri.GetLeftPart(UriPartial.Path), new Uri(callBackUrl).GetLeftPart(UriPartial.Path), StringComparison.OrdinalIgnoreCase))
            {
                // For example, a query of ?a=1&b=2 becomes the pairs a=1 and b=2 before being
                // mapped onto the model.
                NameValueCollection query = HttpUtility.ParseQueryString(uri.Query);
                this.TokenResponse = query.DeserializeTo<TokenResponseModel>();
            }
        }
    }
}
