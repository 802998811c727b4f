/*
 * Session-based service contract for running preconnection checks, connecting, disconnecting and
 * querying state, with ICallbackService as its duplex callback.
 */
using System.ServiceModel;
using Dravolia.Client.Common.PipeService.Contracts.ConnectionFaults;
using Dravolia.Client.Common.PreconnectionChecks;

namespace Dravolia.Client.Common.PipeService.Contracts
{
    /// <summary>
    /// SessionMode.Required forces a session-capable binding, which the duplex callback contract
    /// depends on.
    /// </summary>
    [ServiceContract(Namespace = "http://schemas.vendor.example/win", SessionMode = SessionMode.Required, CallbackContract =
        typeof(ICallbackService))]
    public interface IConnectionService
    {
        [FaultContract(typeof(PreconnectionFault))]
        [OperationContract]
        void RunPreconnectionChecks(PreconnectionConfig args);

        [FaultContract(typeof(ConnectionConfigValidationFault))]
        [OperationContract]
        void Connect(ConnectionConfig config);
        
        [OperationContract]
        void Disconnect();
        
        /// <summary>
        /// State is the only operation declaring AnotherClientIsConnectedFault, so callers of it
        /// should expect that fault.
        /// </summary>
        [FaultContract(typeof(AnotherClientIsConnectedFault))]
        [OperationContract]
        ConnectionStatus State();
    }
}
