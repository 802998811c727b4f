using System;

namespace Dravolia.Client.Windows.Services.Auth
{
    /// <summary>
    /// Raised when the listener for the sign-in redirect cannot be used.
    /// </summary>
    public class OauthListenerException : Exception
    {
    }
}
