using Dravolia.Client.Common.Data.Config;
using Dravolia.Client.Common.PipeService.Contracts;

namespace Dravolia.Client.WinService.Connection
{
    public interface IConfigBuilder
    {
        ConfigData Build();

        /// <summary>
        /// ConnectionService turns a ConnectionConfigValidationException from this into a typed
        /// fault.
        /// </summary>
        ConfigData FromConnectionConfig(ConnectionConfig connectionConfig);
    }
}
