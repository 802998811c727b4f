/*
 * Carries the outcome of an OAuth flow; HasError is true for any nonzero ErrorCode. SecurityPolicy
 * is not set by the constructor and stays null until someone assigns it.
 */
using System;

namespace Dravolia.Client.Common.Data.Callback
{
    public class OauthFinishedArgs : EventArgs
    {
        public OauthFinishedArgs(OauthType oauthType, int errorCode, string errorMessage)
        {
            OauthType = oauthType;
            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
        }

        public string SecurityPolicy { get; set; }
        public OauthType OauthType { get; set; }
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public bool HasError => ErrorCode != 0;
    }
}
