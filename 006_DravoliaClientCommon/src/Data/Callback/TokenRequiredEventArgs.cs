/*
 * Event data that carries an authorization address and OAuth type, plus a token result slot that
 * starts out null.
 */
using System;

namespace Dravolia.Client.Common.Data.Callback
{
    public class TokenRequiredEventArgs : EventArgs
    {
        public TokenRequiredEventArgs(string authUrl, OauthType oauthType)
        {
            // The Uri constructor throws for a null or malformed address.
            this.AuthUrl = new Uri(authUrl);
            this.OauthType = oauthType;
        }

        public Uri AuthUrl { get; private set; } 

        public OauthType OauthType { get; private set; }

        public TokenResponseData TokenResponseData { get; set; }
    }
}
