/*
 * Defines one method that produces a ConnectionConfig for connecting.
 */
using Dravolia.Client.Common.PipeService.Contracts;

namespace Dravolia.Client.Windows.Connection
{
    public interface IConnectionConfigBuilder
    {
        ConnectionConfig Build();
    }
}
