/*
 * Exception a preconnection check throws when it fails. Beside the message it carries the type of
 * the failing check and a free-form details string.
 */
using System;

namespace Dravolia.Client.Common.PreconnectionChecks.Exceptions
{
    public class PreconnectionException : Exception
    {
        public PreconnectionException(PreconnectionCheckType preconnectionCheckType, string message, string details)
            : base(message)
        {
            this.PreconnectionCheckType = preconnectionCheckType;
            Details = details;
        }

        public string Details { get; }
        public PreconnectionCheckType PreconnectionCheckType { get; }
    }
}
