/*
 * Event data for an OAuth flow that has started, holding its URL and OAuth type.
 */
using System;

namespace Dravolia.Client.Common.Data.Callback
{
    public class OauthArgs : EventArgs
    {
        public OauthArgs(string url, OauthType oauthType)
        {
            Url = url;
            OauthType = oauthType;
        }

        public string Url { get; set; }
        public OauthType OauthType { get; set; }
    }
}
