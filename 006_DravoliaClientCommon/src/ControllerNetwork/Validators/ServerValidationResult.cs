/*
 * Pairs a validation status with an optional exception; both are fixed at construction, and
 * Exception stays null when none is given.
 */
using System;

namespace Dravolia.Client.Common.ControllerNetwork.Validators
{
    public class ServerValidationResult
    {
        public ServerValidationResult(ValidationStatus status, Exception exception = null)
        {
            Status = status;
            Exception = exception;
        }

        public ValidationStatus Status { get; private set; }

        public Exception Exception { get; private set; }
    }
}
