/*
 * Serializable fault whose message is set once by the constructor and is read-only afterward.
 */
namespace Dravolia.Client.Common.PipeService.Contracts.ConnectionFaults
{
    [System.Serializable]
    public class ConnectionConfigValidationFault
    {
        public ConnectionConfigValidationFault(string message)
        {
            Message = message;
        }

        public string Message { get; }
    }
}
