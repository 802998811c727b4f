using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dravolia.Client.Common.ControllerNetwork.Validators;
using Dravolia.Client.Common.Data;
using Dravolia.Client.Common.Data.Callback;
using Dravolia.Client.Common.Data.SD;
using Dravolia.Client.Common.Infrastructure.UriLauncher;
using Dravolia.Client.Common.PipeService;
using Dravolia.Client.Common.PipeService.Contracts;
using Dravolia.Client.Windows.Connection;
using Dravolia.Client.Windows.Connection.Service;
using Dravolia.Client.Windows.Extensions;
using Dravolia.Client.Windows.Infrastructure;
using Dravolia.Client.Windows.Onboarding;
using Dravolia.Client.Windows.Services;
using Dravolia.Client.Windows.Services.Auth;
using Dravolia.Client.Windows.Services.Auth.Launchers;
using Dravolia.Tests;
using GalaSoft.MvvmLight.Ioc;
using Xunit;
using OauthArgs = Dravolia.Client.Common.Data.Callback.OauthArgs;
using Resources = Dravolia.Client.Windows.Properties.Resources;
using UserInfo = Dravolia.Client.Common.Data.SD.UserInfo;

namespace Dravolia.Client.Windows.Tests
{
    public class ConnectionTests : ClientTest
    {
        private class NoEndpoint : IServiceEndpoint
        {
            public string GetEndpointUri() => "net.pipe://localhost/dravolia/none";
        }

        [Fact]
        public void ConnectionServiceManager_TurnsServiceCallbacksIntoStateSignInAndResources()
        {
            SimpleIoc.Default.Register<ErrorService>();
            UserSettings.Default.UserInfo = new UserInfo { Id = "old" };
            var service = new ServiceCommunication(new NoEndpoint());
            var updates = new FakeUpdateService();
            var manager = new ConnectionServiceManager(service, service, new ConnectionConfigBuilder(), updates);
            var states = new List<VisualConnectivityStatus>();
            manager.StateChanged += states.Add;
            OauthArgs started = null;
            manager.OAuthStarted += args => started = args;
            OauthFinishedArgs finished = null;
            manager.OAuthFinished += args => finished = args;
            IEnumerable<Resource> updated = null;
            manager.ResourcesUpdated += (s, e) => updated = e.Resources;
            ICallbackService callback = service;

            callback.OnStateChanged(ConnectionStatus.Authenticating);
            callback.OnOAuthStarted("https://auth.vendor.example/oauth", OauthType.Authorize);
            callback.OnOAuthFinished(OauthType.Authorize, 0, null);
            callback.OnStateChanged(ConnectionStatus.Connected);
            callback.OnStateChanged(ConnectionStatus.Connected);
            callback.SDChanged(new SDData { User = new UserInfo { Id = "u1" }, Resources = new List<Resource> { new Resource { Name = "db", Address = "10.0.0.5" } } });

            Assert.Equal(new[] { VisualConnectivityStatus.Authenticating, VisualConnectivityStatus.Online }, states.ToArray());
            Assert.True(manager.IsRunning);
            Assert.Equal("https://auth.vendor.example/oauth", started.Url);
            Assert.False(finished.HasError);
            Assert.Equal("10.0.0.5", Assert.Single(manager.Resources).Address);
            Assert.Equal("db", Assert.Single(updated).Name);
            Assert.Equal("u1", UserSettings.Default.UserInfo.Id);
            UserSettings.Default.UserInfo = null;
            callback.SDChanged(new SDData { User = new UserInfo { Id = "u2" } });
            Assert.Equal("u2", UserSettings.Default.UserInfo?.Id);
            var errors = SimpleIoc.Default.GetInstance<ErrorService>();
            Assert.False(errors.IsErrorStatus);

            callback.OnStateChanged(ConnectionStatus.Error);
            callback.Notify(NotificationType.UpdateRequired, 0);

            Assert.Equal(VisualConnectivityStatus.Error, manager.State);
            Assert.Null(manager.Resources);
            Assert.Equal(Resources.Error_ConnectionFailed, errors.Message);
            Assert.Equal(1, updates.Checks);
        }

        [Fact]
        public void ServiceOAuthListener_SignsInInTheBrowserAndResetsTheAppWhenSignInFails()
        {
            var launcher = new Recorder();
            SimpleIoc.Default.Register<IAuthLauncher>(() => launcher);
            SimpleIoc.Default.Register<LoginHandler>();
            var manager = new FakeConnectionManager();
            var listener = new ServiceOAuthListener(manager);
            UserSettings.Default.IsOnboardingCompleted = true;

            manager.Start(new OauthArgs("https://auth.vendor.example/oauth", OauthType.Authorize));

            Assert.Equal(new[] { "launch https://auth.vendor.example/oauth" }, launcher.Calls);
            Assert.True(listener.AuthInProgress);

            manager.Finish(new OauthFinishedArgs(OauthType.Authorize, 7, "access denied"));

            Assert.False(listener.AuthInProgress);
            Assert.False(UserSettings.Default.IsOnboardingCompleted);
        }

        [Theory]
        [InlineData(" acme ", 200, "acme")]
        [InlineData("acme", 404, null)]
        [InlineData("acme", 500, null)]
        [InlineData("a", 200, null)]
        [InlineData("", 200, null)]
        public async Task JoinNetwork_SavesANetworkItsControllerKnowsAndConnects(string name, int status, string joined)
        {
            var manager = new FakeConnectionManager();
            SimpleIoc.Default.Register<IConnectionManager>(() => manager);
            UserSettings.Default.ControllerUrl = "https://vendor.example";
            var hosts = new List<string>();
            var runner = new Recorder();
            using var server = new LoopbackHttpServer(path => (status, "{}"));
            var viewModel = new JoinNetworkViewModel(runner, new ControllerServerValidator(ToLoopback(server, hosts)), new UrlLauncher()) { NetworkName = name };

            await viewModel.JoinNetworkAsync();

            Assert.Equal(joined != null, UserSettings.Default.IsOnboardingCompleted);
            Assert.Equal(joined ?? string.Empty, UserSettings.Default.Tenant);
            Assert.Equal(joined != null ? new[] { "connect" } : new string[0], runner.Calls);
            Assert.Equal(joined != null ? null : Resources.JoinNetwork_NetworkNameError, viewModel.ErrorMessage);
            Assert.All(hosts, host => Assert.Equal("acme.vendor.example", host));

            manager.Finish(new OauthFinishedArgs(OauthType.Authorize, 7, "access denied"));
            Assert.Equal(Resources.JoinNetwork_SignInError, viewModel.ErrorMessage);
        }

        [Fact]
        public void JoinNetworkWindow_ShowsTheNetworkAMagicLinkSavesWhileItIsOpen()
        {
            SimpleIoc.Default.Register<IConnectionManager>(() => new FakeConnectionManager());
            var viewModel = new JoinNetworkViewModel(new Recorder(), null, new UrlLauncher());

            // What MagicLinkServiceContract.ChangeSettings does before it shows the open window.
            AppInfo.ResetApp();
            UserSettings.Default.SaveValidNetwork("acme");

            Assert.Equal("acme", viewModel.NetworkName);
        }
    }
}
