using System.ServiceModel;
using Dravolia.Client.Common.PipeService.Contracts;

namespace Dravolia.Client.WinService
{
    /// <summary>
    /// The client session that holds the service, and the channel back to it.
    /// </summary>
    public interface IClientContext
    {
        ICallbackService CallbackService { get; }

        string Username { get; }

        void HandleSession(OperationContext context);
    }
}
