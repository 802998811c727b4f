/*
 * Message inspector that stamps every outgoing pipe request with a header holding a token built
 * for the current process.
 */
using System.Diagnostics;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using Dravolia.Client.Common.PipeService;
using Dravolia.Client.Common.Infrastructure.Auth;

namespace Dravolia.Client.Windows.Connection.Service.Auth
{
    public class AuthenticationClientInspector : IClientMessageInspector
    {
        /// <summary>
        /// Built once in the constructor from this process's id and executable path, then reused
        /// for every request.
        /// </summary>
        private string token;

        public AuthenticationClientInspector()
        {
            token = GenerateToken();
        }

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
        }

        public object BeforeSendRequest(ref Message request, System.ServiceModel.IClientChannel channel)
        {
            // The header name comes from ServiceInfo. No correlation state is returned because
            // AfterReceiveReply does nothing.
            request.Headers.Add(MessageHeader.CreateHeader(ServiceInfo.ProcessHeaderKey, "http://schemas.vendor.example/win", token));
            return null;
        }

        private static string GenerateToken()
        {
            using Process currentProcess = Process.GetCurrentProcess();
            return Token.GenerateWithCert(currentProcess.Id.ToString(), currentProcess.MainModule.FileName);
        }
    }
}
