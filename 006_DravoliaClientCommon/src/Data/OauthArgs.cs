/*
 * Mutable OAuth request arguments; the URL stays an unvalidated string, unlike the Uri in
 * TokenRequiredEventArgs.
 */
namespace Dravolia.Client.Common.Data
{
    public class OauthArgs
    {
        public OauthArgs(string url, OauthType oauthType)
        {
            this.Url = url;
            this.OauthType = oauthType;
        }

        public string Url { get; set; }

        public OauthType OauthType { get; set; }
    }
}
