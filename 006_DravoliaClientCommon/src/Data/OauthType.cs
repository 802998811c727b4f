/*
 * Distinguishes a first authorization from a repeat one in OAuth callbacks.
 */
namespace Dravolia.Client.Common.Data
{
    public enum OauthType
    {
        Authorize,
        ReAuthorize
    }
}
