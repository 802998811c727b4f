/*
 * Callback contract the connection service uses to push state, OAuth progress, notifications and
 * SD data to the connected client.
 */
using System.ServiceModel;
using Dravolia.Client.Common.Data;
using Dravolia.Client.Common.Data.SD;

namespace Dravolia.Client.Common.PipeService.Contracts
{
    public interface ICallbackService
    {
        /// <summary>
        /// One-way calls return without waiting for the client; the two OAuth calls are
        /// request-reply, so the service waits for them.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void OnStateChanged(ConnectionStatus state);

        [OperationContract]
        void OnOAuthStarted(string authUrl, OauthType oauthType);

        [OperationContract]
        void OnOAuthFinished(OauthType oauthType, int errorCode, string errorMessage);

        [OperationContract(IsOneWay = true)]
        void Notify(NotificationType notificationType, ulong optional);
        
        [OperationContract(IsOneWay = true)]
        void SDChanged(SDData sd);
    }
}
