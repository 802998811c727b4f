/*
 * Holds the process-wide Autofac container that other classes resolve from through
 * Locator.Container. Configure() registers the service's types. Configure(ContainerBuilder) builds
 * whatever the caller supplies and skips the default registrations. Container stays null until one
 * of them runs, so Program.Main configures it before the service starts.
 */
using Autofac;
using Dravolia.Client.Common.ControllerNetwork.Validators;
using Dravolia.Client.Common.Infrastructure.SSLPinning;
using Dravolia.Client.Common.PreconnectionChecks;
using Dravolia.Client.Common.PreconnectionChecks.VpnDetection;
using Dravolia.Client.Common.Windows.DeviceDetails;
using Dravolia.Client.WinService.Connection;
using Dravolia.Client.WinService.DeviceInformation;

namespace Dravolia.Client.WinService
{
    public static class Locator
    {
        public static IContainer Container { get; private set; }
        public static void Configure()
        {
            var containerBuilder = new ContainerBuilder();

            // One shared instance lets every resolver see the same active session, callback
            // channel and username.
            containerBuilder.RegisterType<SingleClientContext>().As<IClientContext>().SingleInstance();
            containerBuilder.RegisterType<ConfigBuilder>().As<IConfigBuilder>();
            containerBuilder.RegisterType<DeviceInfoProvider>().As<IDeviceInfoProvider>();
            containerBuilder.RegisterType<WMIDataProvider>().As<IWMIDataProvider>().SingleInstance();
            containerBuilder.RegisterType<ConnectionManager>().As<ConnectionManager>().SingleInstance();
            // AutoActivate constructs it as soon as the container is built, but its constructor
            // only stores dependencies; network listening begins only when StartAsync is called.
            containerBuilder.RegisterType<AutoReconnectService>().As<AutoReconnectService>().SingleInstance().AutoActivate();
            // Not a single instance, but AutoActivate still creates one instance when the
            // container is built.
            containerBuilder.RegisterType<ApiCertificateValidationService>().As<ApiCertificateValidationService>().AutoActivate();
            // Both searchers are registered under IVpnSearcher: resolving
            // IEnumerable<IVpnSearcher> yields both, while resolving one IVpnSearcher gives the
            // last registration, WmiNetworkAdaptersSearcher.
            containerBuilder.RegisterType<SystemVpnSearcher>().As<IVpnSearcher>();
            containerBuilder.RegisterType<WmiNetworkAdaptersSearcher>().As<IVpnSearcher>();
            containerBuilder.RegisterType<ControllerServerValidator>().As<IControllerServerValidator>();
            containerBuilder.RegisterType<NetworkValidationCheck>().As<NetworkValidationCheck>();
            containerBuilder.RegisterType<AnotherVpnIsRunningCheck>().As<AnotherVpnIsRunningCheck>();
            containerBuilder.RegisterType<ServiceCheckRunnerFactory>().As<ICheckRunnerFactory>();

            // Also created at build time and kept as a single instance for the process lifetime.
            containerBuilder.RegisterType<PreconnectionChecksRunner>().As<PreconnectionChecksRunner>().SingleInstance().AutoActivate();
            
            Container = containerBuilder.Build();
        }

        public static void Configure(ContainerBuilder containerBuilder)
        {
            Container = containerBuilder.Build();
        }
    }
}
