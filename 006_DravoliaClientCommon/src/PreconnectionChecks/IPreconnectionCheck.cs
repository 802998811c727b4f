/*
 * A single preconnection check, tagged with its type and run asynchronously.
 */
using System.Threading.Tasks;

namespace Dravolia.Client.Common.PreconnectionChecks
{
    public interface IPreconnectionCheck
    {
        PreconnectionCheckType CheckType { get; }
        Task ExecuteAsync();
    }
}
