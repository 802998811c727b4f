/*
 * Carries an auth URL and an OAuth kind in, and lets a handler set a TokenResponseData on the way
 * back out.
 */
using System;

namespace Dravolia.Client.Common.Sdwan.Data;

public class TokenRequiredEventArgs
{
    public TokenRequiredEventArgs(string authUrl, SdwanOauthType oauthType)
    {
        // new Uri throws for a null string or one that is not a valid absolute URI, so bad input
        // fails here.
        AuthUrl = new Uri(authUrl);
        OauthType = oauthType;
    }

    public TokenResponseData TokenResponseData { get; set; }

    public Uri AuthUrl { get; private set; }

    public SdwanOauthType OauthType { get; private set; }
}

public class TokenResponseData
{
    public string Response { get; set; }
    public string Error { get; set; }
    /// <summary>
    /// Response "abc" with Error "" counts as accepted; with Error "denied" it does not.
    /// </summary>
    public bool Accepted => !string.IsNullOrEmpty(Response) && string.IsNullOrEmpty(Error);
}
