using System.Linq;
using System.Threading;
using Dravolia.Client.Common.Infrastructure;
using Dravolia.Client.Common.PipeService;
using Dravolia.Client.Windows.Connection;
using Dravolia.Client.Windows.Connection.Service;
using Dravolia.Client.Windows.Extensions;
using Dravolia.Client.Windows.Infrastructure;
using Dravolia.Client.Windows.Infrastructure.MagicLink;
using Dravolia.Client.Windows.Services;
using Dravolia.Client.Windows.Update.Models;
using Microsoft.Win32;
using Xunit;

namespace Dravolia.Client.Windows.Tests
{
    public class StartTests : ClientTest
    {
        [Theory]
        [InlineData("dravolia://join?network=acme", "acme")]
        [InlineData("dravolia://join?other=1&network=", "")]
        [InlineData("dravolia://join?other=1", null)]
        [InlineData("dravolia-dev://join?network=acme", null)]
        [InlineData("not a link", null)]
        public void MagicLinkParser_ReadsTheNetworkOfAnAppSchemeLink(string link, string network)
        {
            var settings = new MagicLinkParser().Parse(new[] { "Dravolia.exe", link });

            Assert.Equal(network, settings?.NetworkName);
            Assert.Null(new MagicLinkParser().Parse(new[] { "Dravolia.exe" }));
        }

        [Fact]
        public void MagicLinkExecutor_SavesTheNetworkBeforeOnboarding()
        {
            UserSettings.Default.ControllerUrl = "https://other.example";
            UserSettings.Default.DefaultControllerUrl = "https://vendor.example";
            var link = new[] { "Dravolia.exe", "dravolia://join?network=acme" };
            if (Common.Extensions.ProcessExtensions.AnotherInstanceOfCurrentAppIsRunning())
                return; // Another test host runs (same name and mono path): the link would go to it over the pipe.

            MagicLinkExecutor.Run(link);

            Assert.Equal("acme", UserSettings.Default.Tenant);
            Assert.Equal("https://vendor.example", UserSettings.Default.ControllerUrl);

            UserSettings.Default.IsOnboardingCompleted = true;
            MagicLinkExecutor.Run(new[] { "Dravolia.exe", "dravolia://join?network=other" });
            Assert.Equal("acme", UserSettings.Default.Tenant);
        }

        [Theory]
        [InlineData("acme", true)]
        [InlineData("a", false)]
        [InlineData("acme.vendor.example", false)]
        public void SaveValidNetwork_SavesOnlyValidNames(string name, bool saved)
        {
            UserSettings.Default.Tenant = "old";

            UserSettings.Default.SaveValidNetwork(name);

            Assert.Equal(saved ? name : "old", UserSettings.Default.Tenant);
        }

        [Fact]
        public void ResetApp_StartsOnboardingAgainOnTheDefaultController()
        {
            var settings = UserSettings.Default;
            settings.UpdateSettings.UpdateAction = UpdateAction.Mandatory;
            settings.UpdateSettings.AutoUpdatesAllowed = true;
            settings.UpdateSettings.LastUpdateFailed = true;
            settings.ControllerUrl = "https://other.example";
            settings.DefaultControllerUrl = "https://vendor.example";
            settings.IsOnboardingCompleted = true;

            AppInfo.ResetApp();
            settings.Reload();

            Assert.Equal(UpdateAction.None, settings.UpdateSettings.UpdateAction);
            Assert.False(settings.UpdateSettings.AutoUpdatesAllowed || settings.UpdateSettings.LastUpdateFailed);
            Assert.Equal("https://vendor.example", settings.ControllerUrl);
            Assert.False(settings.IsOnboardingCompleted);
        }

        [Fact]
        public void ConnectionConfigBuilder_PutsTheTenantInFrontOfTheController()
        {
            UserSettings.Default.ControllerUrl = "https://Vendor.example";
            UserSettings.Default.Tenant = "Acme";
            UserSettings.Default.DebugLogsEnabled = false;
            UserSettings.Default.ShareCrashReportsEnabled = true;

            var config = new ConnectionConfigBuilder().Build();

            Assert.Equal("https://acme.vendor.example/", config.ControllerUrl);
            Assert.Equal("Acme", config.Tenant);
            Assert.False(config.EnableDebugLogging);
            Assert.True(config.ShareCrashReportsEnabled);
        }

        [Theory]
        [InlineData(ConnectionStatus.Idle, VisualConnectivityStatus.Offline)]
        [InlineData(ConnectionStatus.Authenticating, VisualConnectivityStatus.Authenticating)]
        [InlineData(ConnectionStatus.Connected, VisualConnectivityStatus.Online)]
        [InlineData(ConnectionStatus.Error, VisualConnectivityStatus.Error)]
        public void ServiceStatusMapsToWhatTheTrayShows(ConnectionStatus status, VisualConnectivityStatus visual)
        {
            Assert.Equal(visual, status.ToVisualConnectivityStatus());
        }

        [Fact]
        public void ErrorService_ClearsTheErrorWhenItsTimerFires()
        {
            var errors = new ErrorService();
            var changes = new System.Collections.Generic.List<ErrorServiceEventArgs>();
            errors.ErrorStatusChanged += changes.Add;

            errors.SetErrorStatus(true, "Connection failed");

            Assert.True(errors.IsErrorStatus);
            Assert.Equal("Connection failed", errors.Message);
            // The timer is armed for 30 s; firing it now runs the same callback.
            var timer = (Timer)typeof(ErrorService).GetField("timer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(errors);
            timer.Change(0, Timeout.Infinite);
            SpinWait.SpinUntil(() => changes.Count == 2, 5000);

            Assert.False(errors.IsErrorStatus);
            Assert.Null(errors.Message);
            Assert.Equal(new[] { true, false }, changes.Select(c => c.IsErrorStatus));
        }

        [Fact]
        public void ServiceConnectionEndpoint_ReadsTheEndpointTheServiceWrites()
        {
            var endpoint = ServiceInfo.CreateEndpointAddress().AbsoluteUri;
            Registry.LocalMachine.CreateSubKey(ServiceInfo.RegistryKey).SetValue(ServiceInfo.RegistryValueName, endpoint);

            Assert.Equal(endpoint, new ServiceConnectionEndpoint().GetEndpointUri());
        }
    }
}
