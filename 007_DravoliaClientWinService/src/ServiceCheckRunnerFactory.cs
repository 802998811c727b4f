using System;
using System.Collections.Generic;
using System.Linq;
using Dravolia.Client.Common.PreconnectionChecks;

namespace Dravolia.Client.WinService
{
    /// <summary>
    /// Another VPN running, then the controller URL reachable; the config's SkipChecks are left out.
    /// </summary>
    public class ServiceCheckRunnerFactory : ICheckRunnerFactory
    {
        private readonly Func<AnotherVpnIsRunningCheck> anotherVpnIsRunningCheck;
        private readonly Func<Uri, NetworkValidationCheck> networkValidationCheck;

        public ServiceCheckRunnerFactory(Func<AnotherVpnIsRunningCheck> anotherVpnIsRunningCheck, Func<Uri, NetworkValidationCheck> networkValidationCheck)
        {
            this.anotherVpnIsRunningCheck = anotherVpnIsRunningCheck;
            this.networkValidationCheck = networkValidationCheck;
        }

        public IEnumerable<IPreconnectionCheck> GetPreconnectionChecks(PreconnectionConfig config)
        {
            // Built on each call, so every run gets new check instances, the VPN check first.
            var checks = new IPreconnectionCheck[] { anotherVpnIsRunningCheck(), networkValidationCheck(config.ControllerUrl) };
            // SkipChecks must not be null. Skipping the VPN check type leaves only network
            // validation.
            return checks.Where(check => !config.SkipChecks.Contains(check.CheckType));
        }
    }
}
