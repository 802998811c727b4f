/*
 * Raised by ConfigBuilder when a built configuration fails validation, such as an empty device id.
 */
using System;

namespace Dravolia.Client.WinService.Exceptions
{
    public class ConnectionConfigValidationException : Exception
    {
        public ConnectionConfigValidationException(string message) 
            : base(message)
        {
        }
    }
}
