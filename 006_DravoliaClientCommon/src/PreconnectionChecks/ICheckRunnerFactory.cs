/*
 * Builds the preconnection checks to run for a given configuration.
 */
using System.Collections.Generic;

namespace Dravolia.Client.Common.PreconnectionChecks
{
    public interface ICheckRunnerFactory
    {
        IEnumerable<IPreconnectionCheck> GetPreconnectionChecks(PreconnectionConfig config);
    }
}
