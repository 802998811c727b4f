using Dravolia.Client.Common.ControllerNetwork;
using Dravolia.Client.Common.ControllerNetwork.Validators;
using Dravolia.Client.Common.Data;
using Dravolia.Client.Common.PipeService;
using Xunit;

namespace Dravolia.Client.Common.Tests
{
    public class NetworkNameTests
    {
        [Theory]
        [InlineData("abc", true)]
        [InlineData("My-Network-1", true)]
        [InlineData("ab", false)]
        [InlineData("-abc", false)]
        [InlineData("abc-", false)]
        [InlineData("ab_c", false)]
        [InlineData("", false)]
        [InlineData(null, false)]
        public void TenantValidator_AcceptsOnlyDnsLabels(string tenant, bool valid)
        {
            // Per these cases, a valid tenant has at least 3 characters. It may use letters,
            // digits and inner hyphens, in either case. Underscores, a hyphen at either end, empty
            // text and null are all refused.
            Assert.Equal(valid, new TenantValidator().IsValid(tenant));
        }

        [Fact]
        public void TenantValidator_LimitsLengthTo64()
        {
            // 64 characters is the largest length accepted; 65 is refused.
            Assert.True(new TenantValidator().IsValid(new string('a', 64)));
            Assert.False(new TenantValidator().IsValid(new string('a', 65)));
        }

        [Theory]
        [InlineData("https://controller.example", true)]
        [InlineData("controller.example", false)]
        public void ControllerUrlValidator_AcceptsAbsoluteUrls(string url, bool valid)
        {
            // A URL needs a scheme. A bare host name is refused.
            Assert.Equal(valid, new ControllerUrlValidator().IsValid(url));
        }

        [Fact]
        public void NetworkParser_SplitsTheNetworkFromTheControllerHost()
        {
            // The input is trimmed and lowercased. The first label becomes the network name, and
            // the rest becomes the controller host with https assumed.
            var model = NetworkParser.Parse(" Acme.Controller.Example ");

            Assert.Equal("acme", model.NetworkName);
            Assert.Equal("https://controller.example", model.ControllerUrl);
            // Generating the URL puts the network back in front of the host and adds a trailing
            // slash.
            Assert.Equal("https://acme.controller.example/", model.GenerateControllerUrl().ToString());
        }

        [Theory]
        [InlineData("controller")]
        [InlineData(".controller.example")]
        [InlineData(null)]
        public void NetworkParser_RefusesNamesWithoutNetworkAndHost(string text)
        {
            // Parsing gives null for a single label, an empty first label and null input.
            Assert.Null(NetworkParser.Parse(text));
        }

        [Fact]
        public void NetworkControllerModel_PrefixesTheNetworkToTheHostAndKeepsPortAndPath()
        {
            // The host is lowercased and prefixed with the network name, while the scheme, port
            // 8080 and path "/api" are kept.
            var url = new NetworkControllerModel("http://Controller.Example:8080/api", "Acme").GenerateControllerUrl();

            Assert.Equal("http://acme.controller.example:8080/api", url.ToString());
        }

        [Theory]
        [InlineData(SdwanState.Idle, ConnectionStatus.Idle)]
        [InlineData(SdwanState.Connecting, ConnectionStatus.Idle)]
        [InlineData(SdwanState.Authenticating, ConnectionStatus.Authenticating)]
        [InlineData(SdwanState.Ready, ConnectionStatus.Connected)]
        [InlineData(SdwanState.Error, ConnectionStatus.Error)]
        [InlineData(SdwanState.Reconnecting, ConnectionStatus.Idle)]
        public void ConnectionState_CarriesEngineStatesToTheClient(SdwanState state, ConnectionStatus expected)
        {
            // Connecting and Reconnecting are both shown to the client as Idle, the same as Idle
            // itself.
            Assert.Equal(expected, state.ToConnectionStatus());
        }
    }
}
