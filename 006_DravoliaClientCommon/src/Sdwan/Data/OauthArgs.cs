/*
 * The mutable argument that TokenDelegate receives: a URL plus whether a first login or a
 * re-authentication is wanted.
 */
namespace Dravolia.Client.Common.Sdwan.Data;

public enum SdwanOauthType
{
    Login = 0,
    ReAuth = 1
}

public class OauthArgs
{
    public OauthArgs(string url, SdwanOauthType oauthType)
    {
        Url = url;
        OauthType = oauthType;
    }

    public string Url { get; set; }
    public SdwanOauthType OauthType { get; set; }
}
