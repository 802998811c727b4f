/*
 * Declares starting pre-connection checks and continuing them, each returning a
 * PreconnectionCheckResult.
 */
using System.Threading.Tasks;

namespace Dravolia.Client.Windows.Connection.PreconnectionChecks
{
    public interface IClientPreconnectionChecksRunner
    {
        Task<PreconnectionCheckResult> Start();

        Task<PreconnectionCheckResult> Continue();
    }
}
