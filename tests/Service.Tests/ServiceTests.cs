using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Dravolia.Client.Common.Infrastructure.Auth;
using Dravolia.Client.Common.Infrastructure.Sentry;
using Dravolia.Client.Common.PipeService;
using Dravolia.Client.Common.PipeService.Contracts;
using Dravolia.Client.Common.Windows.DeviceDetails;
using Dravolia.Client.WinService.Auth;
using Dravolia.Client.WinService.Connection;
using Dravolia.Client.WinService.Exceptions;
using Microsoft.Win32;
using Xunit;

namespace Dravolia.Client.WinService.Tests
{
    public class ServiceTests : IDisposable
    {
        private readonly ClientSession session = new ClientSession();

        public void Dispose() => session.Dispose();

        /// <summary>
        /// This subclass exposes the protected OnStart and OnStop so the test can call them.
        /// </summary>
        private class StartableService : Service
        {
            public void RunStart() => OnStart(new string[0]);

            public void RunStop() => OnStop();
        }

        /// <summary>
        /// Returns the same fixed id from GetId and TryGetId.
        /// </summary>
        private class IdProvider : IComputerIdProvider
        {
            public string Id;
            public string GetId() => Id;
            public string TryGetId() => Id;
        }

        [Fact]
        public void Start_OpensHostAndSavesEndpointForTheClient_StopAbortsIt()
        {
            var service = new StartableService();

            service.RunStart();

            // The host is read from its private field to check its state.
            var host = (ServiceHost)typeof(Service).GetField("host", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(service);
            Assert.Equal(CommunicationState.Opened, host.State);
            // The registry value must hold the single endpoint's address, which is where the
            // client looks for the service.
            Assert.Equal(host.Description.Endpoints.Single().Address.Uri.AbsoluteUri,
                Registry.LocalMachine.OpenSubKey(ServiceInfo.RegistryKey).GetValue(ServiceInfo.RegistryValueName));
            // Stopping closes the host.
            service.RunStop();
            Assert.Equal(CommunicationState.Closed, host.State);
        }

        [Fact]
        public void CrashReportTags_AreBuiltBeforeAnyUserIsSaved()
        {
            // An empty setting of this type reads as null on Windows (Mono makes an empty object).
            ClientSession.Settings["UserInfo"] = null;
            SentryClient.Current.Init(new ServiceSentryData(), true);

            // AddTags is called directly, without sending a report. With no user saved, it adds
            // the process tag but no userId tag.
            var report = (Sentry.SentryEvent)typeof(SentryClient).GetMethod("AddTags", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(SentryClient.Current, new object[] { new Sentry.SentryEvent() });

            Assert.Equal("WinService", report.Tags["process"]);
            Assert.False(report.Tags.ContainsKey("userId"));
        }

        [Fact]
        public void ConfigBuilder_RefusesConfigWithoutDeviceId()
        {
            var instance = typeof(ComputerIdProvider).GetProperty(nameof(ComputerIdProvider.Instance));
            var original = instance.GetValue(null);
            // Instance is static and shared with other tests, so the original provider is put back
            // in finally.
            instance.SetValue(null, new IdProvider { Id = "" });
            try
            {
                // When the device id comes back empty, the builder throws.
                Assert.Throws<ConnectionConfigValidationException>(() => new ConfigBuilder().FromConnectionConfig(new ConnectionConfig { ControllerUrl = "https://controller.test/", Tenant = "acme" }));
            }
            finally
            {
                instance.SetValue(null, original);
            }
        }

        [Fact]
        public void ConfigBuilder_CarriesValuesIntoConfigData()
        {
            var config = new ConfigBuilder().FromConnectionConfig(new ConnectionConfig
            {
                ControllerUrl = "https://controller.test/", Tenant = "acme", RedirectUrl = "dravolia://auth", EnableDebugLogging = false
            });

            // Mode "client", response "json" and the device id are filled in by the builder
            // itself, not taken from the ConnectionConfig. The log level shown is the one set with
            // debug logging off.
            Assert.Equal(("client", "https://controller.test/", "acme", "dravolia://auth", "json", ComputerIdProvider.Instance.GetId(), 3),
                (config.Controller.Mode, config.Controller.Url.AbsoluteUri, config.Controller.Auth.Tenant, config.Controller.Auth.RedirectUrl,
                 config.Controller.Auth.Response, config.Controller.Auth.DeviceId, config.SdwanConfig.LogLevel));
        }

        [Fact]
        public void AuthBehavior_AcceptsOnlyTheAllowedProcessToken()
        {
            // A real process started from the allowed path, kept alive for 30 s so its id is valid
            // while the calls run.
            using (var allowed = Process.Start("/usr/bin/sleep", "30"))
            {
                var behavior = new ServiceAuthenticationEndpointBehavior("/usr/bin/sleep");
                // Builds a "State" request, adds the token header only when a token is given, and
                // returns what the behavior threw, or null when the request passes.
                object Call(string token)
                {
                    var request = Message.CreateMessage(MessageVersion.Default, "State");
                    if (token != null)
                    {
                        request.Headers.Add(MessageHeader.CreateHeader(ServiceInfo.ProcessHeaderKey, "http://schemas.vendor.example/win", token));
                    }
                    return Record.Exception(() => behavior.AfterReceiveRequest(ref request, null, null));
                }

                // A token with the live process's id and the allowed path is accepted.
                Assert.Null(Call(Token.GenerateWithCert(allowed.Id.ToString(), "/usr/bin/sleep")));
                // The test's own process id with the allowed path is refused, so the id must
                // belong to a process running from that path.
                Assert.IsType<FaultException>(Call(Token.GenerateWithCert(Process.GetCurrentProcess().Id.ToString(), "/usr/bin/sleep")));
                // A request without the header is refused.
                Assert.IsType<FaultException>(Call(null));
                allowed.Kill();
            }
        }
    }
}
