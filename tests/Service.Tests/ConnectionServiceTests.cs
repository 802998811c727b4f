using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using Autofac;
using Dravolia.Client.Common.Data.Config;
using Dravolia.Client.Common.Data.SD;
using Dravolia.Client.Common.DataProtection;
using Dravolia.Client.Common.Extensions;
using Dravolia.Client.Common.Networking;
using Dravolia.Client.Common.PipeService;
using Dravolia.Client.Common.PipeService.Contracts;
using Dravolia.Client.Common.PipeService.Contracts.ConnectionFaults;
using Dravolia.Client.Common.PreconnectionChecks;
using Dravolia.Client.Common.Windows.DeviceDetails;
using Dravolia.Client.WinService.Connection;
using Dravolia.Tests;
using NETWORKLIST;
using NLog.Targets;
using Xunit;
using UserInfo = Dravolia.Client.Common.Data.SD.UserInfo;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dravolia.Client.WinService.Tests
{
    /// <summary>
    /// These tests share static state: the container, DataProtectionService.Instance, NLog
    /// configuration and the storage folder. For that reason parallel runs are disabled, and each
    /// test gets its own session, disposed afterwards.
    /// </summary>
    public class ConnectionServiceTests : IDisposable
    {
        private readonly ClientSession session = new ClientSession();

        /// <summary>
        /// Every connection here uses the same controller and redirect URL; only the tenant varies
        /// between tests.
        /// </summary>
        private static ConnectionConfig Config(string tenant) =>
            new ConnectionConfig { ControllerUrl = "https://controller.test/", Tenant = tenant, RedirectUrl = "dravolia://auth" };

        public void Dispose() => session.Dispose();

        [Fact]
        public void Connect_ReachesConnectedWithSignInAndResources()
        {
            var sd = new SDData { User = new UserInfo { Id = "u-1", Email = "ann@acme.test" }, Resources = new List<Resource> { new Resource { Name = "wiki" }, new Resource { Name = "git" } } };
            // sd.json is written into the engine storage folder before connecting, so the SD step
            // reports this user and these resources.
            var sdFile = Path.Combine(ConfigHelper.GetSdwanStorageFolder(), "sd.json");
            File.WriteAllText(sdFile, sd.ToJson());

            session.Service.Connect(Config("acme"));

            try
            {
                Assert.True(session.WaitFor(ConnectionStatus.Connected));
            }
            finally
            {
                // Deleted even when the wait fails, so the file cannot leak into later tests.
                File.Delete(sdFile);
            }
            Assert.Equal(new[]
            {
                "State Authenticating",
                $"OAuthStarted Authorize https://controller.test/oauth/authorize?tenant=acme&device_id={Uri.EscapeDataString(ComputerIdProvider.Instance.GetId())}&redirect_uri=dravolia%3A%2F%2Fauth",
                "OAuthFinished Authorize 0",
                "SD ann@acme.test wiki,git",
                "State Connected"
            }, session.Calls);
            // After sign-in, the user id from sd.json is stored on the manager as a property.
            Assert.Equal("u-1", session.Manager.GetProperty("controller:DAT:uid"));
            var saved = Locator.Container.Resolve<IConfigBuilder>().Build();
            // Connect saves the config it used; reading it back through the container must give
            // the same URL, tenant and redirect URL.
            Assert.Equal(("https://controller.test/", "acme", "dravolia://auth"), (saved.Controller.Url.AbsoluteUri, saved.Controller.Auth.Tenant, saved.Controller.Auth.RedirectUrl));
        }

        [Fact]
        public void Disconnect_StopsTheEngineAndDeletesTokens()
        {
            session.Service.Connect(Config("acme"));
            Assert.True(session.WaitFor(ConnectionStatus.Connected));
            // The token is saved after Connected, so only Disconnect can be what removes it.
            DataProtectionService.Instance.Save("token", "secret");

            session.Service.Disconnect();

            Assert.Equal(ConnectionStatus.Idle, session.Service.State());
            Assert.Contains("State Idle", session.Calls);
            Assert.False(DataProtectionService.Instance.HasData());
            // Disconnecting also clears the user id stored at sign-in.
            Assert.Null(session.Manager.GetProperty("controller:DAT:uid"));
        }

        [Fact]
        public void EngineError_LeadsToDisconnect()
        {
            DataProtectionService.Instance.Save("token", "secret");

            // With an empty tenant the engine goes straight to Error, with no Authenticating step.
            // The service then disconnects on its own.
            session.Service.Connect(Config(""));

            // That disconnect happens asynchronously, so the test polls for up to 10 s until the
            // tokens are gone.
            Assert.True(SpinWait.SpinUntil(() => !DataProtectionService.Instance.HasData(), 10000));
            Assert.Equal(new[] { "State Error", "State Idle" }, session.Calls);
        }

        [Fact]
        public void AutoReconnect_ConnectsAgainWhenNetworksAppear()
        {
            session.Service.Connect(Config("acme"));
            Assert.True(session.WaitFor(ConnectionStatus.Connected));
            // Disconnects the manager directly, beneath the service, so the reconnect has a
            // session to restore.
            session.Manager.Disconnect(false);
            var networks = new List<ConnectedNetwork> { new ConnectedNetwork(Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid(), true, true, NLM_CONNECTIVITY.NLM_CONNECTIVITY_IPV4_INTERNET) };

            var onAppeared = typeof(AutoReconnectService).GetMethod("OnAppeared", BindingFlags.NonPublic | BindingFlags.Instance);
            // OnAppeared is invoked with one network that has IPv4 internet. It runs on a
            // background thread so that, if it hangs, the test process can still end.
            var reconnect = new Thread(() => onAppeared.Invoke(Locator.Container.Resolve<AutoReconnectService>(), new object[] { null, networks })) { IsBackground = true };
            reconnect.Start();

            Assert.True(reconnect.Join(30000));
            Assert.True(session.WaitFor(ConnectionStatus.Connected));
        }

        [Fact]
        public void Connect_RefusesAnInvalidControllerUrl()
        {
            // A URL without a scheme makes Connect throw UriFormatException, and the state stays
            // Idle.
            Assert.Throws<UriFormatException>(() => session.Service.Connect(new ConnectionConfig { ControllerUrl = "controller.test", Tenant = "acme" }));

            Assert.Equal(ConnectionStatus.Idle, session.Service.State());
        }

        [Theory]
        [InlineData(200, false)]
        [InlineData(404, true)]
        public void RunPreconnectionChecks_ControllerCheck(int status, bool fails)
        {
            // The server gives the chosen status only for the public keys path and 500 for any
            // other path.
            using (var controller = new LoopbackHttpServer(path => (path == "/api/v1/public_keys" ? status : 500, "")))
            {
                // The VPN check is skipped, so only the controller check runs.
                var config = new PreconnectionConfig { ControllerUrl = controller.Uri, SkipChecks = { PreconnectionCheckType.AnotherVpnIsRunning } };

                var fault = Record.Exception(() => session.Service.RunPreconnectionChecks(config)) as FaultException<PreconnectionFault>;

                Assert.Equal(fails, fault != null);
                // On failure, the fault names NetworkValidation and carries the controller URL. On
                // success, both values stay at their defaults.
                Assert.Equal(fails ? (PreconnectionCheckType.NetworkValidation, controller.Uri.ToString()) : default, (fault?.Detail.PreconnectionCheck ?? default, fault?.Detail.Details));
                // Exactly one request reaches the server in both cases.
                Assert.Equal(1, controller.Requests);
            }
        }

        [Fact]
        public void RunPreconnectionChecks_SkipsTheChecksNamed()
        {
            using (var controller = new LoopbackHttpServer(path => (404, "")))
            {
                session.Service.RunPreconnectionChecks(new PreconnectionConfig
                {
                    ControllerUrl = controller.Uri,
                    SkipChecks = { PreconnectionCheckType.AnotherVpnIsRunning, PreconnectionCheckType.NetworkValidation }
                });

                // Skipping NetworkValidation means no request is made at all, even though the
                // server would answer 404.
                Assert.Equal(0, controller.Requests);
            }
        }

        [Theory]
        [InlineData(SdwanLogLevel.Debug, "Debug")]
        [InlineData(SdwanLogLevel.Info, "Info")]
        [InlineData(SdwanLogLevel.Warning, "Warn")]
        [InlineData(SdwanLogLevel.Err, "Error")]
        [InlineData(SdwanLogLevel.Emerg, "Fatal")]
        [InlineData(SdwanLogLevel.Alert, null)]
        public void LogMessage_MapsEngineLevels(SdwanLogLevel level, string expected)
        {
            var target = new MemoryTarget { Layout = "${level}|${message}" };
            NLog.Config.SimpleConfigurator.ConfigureForTargetLogging(target, NLog.LogLevel.Trace);

            // The trailing newline is dropped and "[SDWAN] " is prefixed. Warning maps to Warn,
            // Err to Error and Emerg to Fatal, while Alert writes nothing.
            typeof(ConnectionManager).GetMethod("LogMessage", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(session.Manager, new object[] { level, "engine line\n" });

            Assert.Equal(expected == null ? new string[0] : new[] { expected + "|[SDWAN] engine line" }, target.Logs);
        }
    }
}
