/*
 * Exposes a Url, Start and Stop, and an event carrying TokenResponseModel values.
 */
using Dravolia.Client.Windows.Models;

namespace Dravolia.Client.Windows.Services.Auth
{
    public interface IOAuthListener
    {
        event System.Action<TokenResponseModel> OAuthTokenResponse;

        string Url { get; }
        void Start();
        void Stop();
    }
}
