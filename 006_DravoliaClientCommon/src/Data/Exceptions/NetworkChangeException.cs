/*
 * Exception that carries only a message about a network change.
 */
using System;

namespace Dravolia.Client.Common.Data.Exceptions
{
    public class NetworkChangeException : Exception
    {
        public NetworkChangeException(string message) : base(message)
        {
        }
    }
}
