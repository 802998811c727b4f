/*
 * Serializable fault pairing a preconnection check type with free-text details. The check type is
 * fixed at construction, while Details can be reassigned later.
 */
using Dravolia.Client.Common.PreconnectionChecks;

namespace Dravolia.Client.Common.PipeService.Contracts.ConnectionFaults
{
    [System.Serializable]
    public class PreconnectionFault
    {
        public PreconnectionFault(PreconnectionCheckType preconnectionCheck, string details)
        {
            PreconnectionCheck = preconnectionCheck;
            Details = details;
        }

        public PreconnectionCheckType PreconnectionCheck { get; }

        public string Details { get; set; }
    }
}
