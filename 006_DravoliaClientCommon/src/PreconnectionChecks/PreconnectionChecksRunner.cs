/*
 * Runs the checks that the factory picks for a config one after another, awaiting each in turn.
 * The first check that throws stops the run, and its exception reaches the caller.
 */
using System.Threading.Tasks;

namespace Dravolia.Client.Common.PreconnectionChecks
{
    public class PreconnectionChecksRunner
    {
        private readonly ICheckRunnerFactory factory;

        public PreconnectionChecksRunner(ICheckRunnerFactory factory)
        {
            this.factory = factory;
        }

        public async Task Start(PreconnectionConfig config)
        {
            foreach (var check in factory.GetPreconnectionChecks(config))
            {
                await check.ExecuteAsync();
            }
        }
    }
}
