/*
 * Security exception that wraps a failure to store or read protected data, keeping the original
 * error as the inner exception.
 */
using System;
using System.Security;

namespace Dravolia.Client.Common.DataProtection
{
    public class DataProtectionException : SecurityException
    {
        public DataProtectionException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
