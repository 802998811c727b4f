/*
 * Provides pipe and registry names. Each CreateEndpointAddress call builds a new net.pipe address
 * that is unique because it contains a fresh GUID.
 */
using System;
using Dravolia.Client.Common.Infrastructure;

namespace Dravolia.Client.Common.PipeService
{
    public static class ServiceInfo
    {
        public const string Namespace = "http://schemas.dravolia.com/win";

        public static Uri CreateEndpointAddress()
        {
            return new Uri(string.Format("net.pipe://localhost/dravolia/service-{0}", Guid.NewGuid()));
        }

        /// <summary>
        /// Reads AppPaths.Instance, so AppPaths.Init must run first; for env "dev" the key is
        /// Software\Dravolia.dev.
        /// </summary>
        public static string RegistryKey => "Software\\Dravolia" + AppPaths.Instance.AppSuffix;

        public static string RegistryValueName => "ServiceUri";

        public static string ProcessHeaderKey => "ProcessAuth";

    }
}
