/*
 * Serializable fault whose message is fixed and cannot be set.
 */
namespace Dravolia.Client.Common.PipeService.Contracts.ConnectionFaults
{
    [System.Serializable]
    public class AnotherClientIsConnectedFault
    {
        public string Message { get; } = "Only one session allowed";
    }
}
