using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using Dravolia.Client.Common.Extensions;
using Dravolia.Client.Common.Infrastructure.Auth;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Common.PipeService;
using Dravolia.Client.Common.PipeService.Contracts;

namespace Dravolia.Client.WinService.Auth
{
    /// <summary>
    /// Refuses every call whose header lacks the token that AuthenticationClientInspector makes in a
    /// running process started from the allowed path.
    /// </summary>
    public class ServiceAuthenticationEndpointBehavior : IEndpointBehavior, IDispatchMessageInspector
    {
        /// <summary>
        /// The client sends the header in the contract's namespace.
        /// </summary>
        private static readonly string HeaderNamespace = typeof(IConnectionService).GetCustomAttribute<ServiceContractAttribute>().Namespace;

        private readonly string allowedProcessPath;

        public ServiceAuthenticationEndpointBehavior(string allowedProcessPath)
        {
            this.allowedProcessPath = allowedProcessPath;
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            // Registers itself as inspector, so AfterReceiveRequest runs for every request on this
            // endpoint.
            endpointDispatcher.DispatchRuntime.MessageInspectors.Add(this);
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }

        public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
        {
            // FindHeader returns -1 when the header is absent.
            var index = request.Headers.FindHeader(ServiceInfo.ProcessHeaderKey, HeaderNamespace);
            var token = index < 0 ? null : request.Headers.GetHeader<string>(index);
            // The token must equal the one computed from the id and module path of a running
            // process named after the allowed file. For example, C:\App\client.exe looks for
            // processes named "client". A null path refuses every call.
            if (token == null || allowedProcessPath == null || !Path.GetFileNameWithoutExtension(allowedProcessPath).FindProcesses(allowedProcessPath)
                    .Any(process => token == Token.GenerateWithCert(process.Id.ToString(), process.MainModule.FileName)))
            {
                Log.Error($"Refused a call that does not come from {allowedProcessPath}");
                // Thrown before dispatch, so the operation never runs and the caller gets a fault.
                throw new FaultException("Access is denied.");
            }

            // BeforeSendReply needs no correlation state.
            return null;
        }

        public void BeforeSendReply(ref Message reply, object correlationState)
        {
        }
    }
}
