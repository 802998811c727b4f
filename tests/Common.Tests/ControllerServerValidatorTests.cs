using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Dravolia.Client.Common.ControllerNetwork;
using Dravolia.Client.Common.ControllerNetwork.Validators;
using Dravolia.Tests;
using Xunit;

namespace Dravolia.Client.Common.Tests
{
    /// <summary>
    /// Each test builds its own validator, and every server listens on a port of its own, so no
    /// state is shared between cases.
    /// </summary>
    public class ControllerServerValidatorTests
    {
        [Theory]
        [InlineData(200, ValidationStatus.Ok)]
        [InlineData(404, ValidationStatus.TenantError)]
        [InlineData(500, ValidationStatus.UrlError)]
        public async Task MapsThePublicKeysStatus(int status, ValidationStatus expected)
        {
            // The handler records the request path, so the test can check which endpoint the
            // validator actually asked for.
            string path = null;
            using (var server = new LoopbackHttpServer(p => { path = p; return (status, "{}"); }))
            {
                // "ignored/path" is appended to the server URI, yet the request must go to
                // /api/v1/public_keys, so the validator does not use the path it is given.
                var result = await new ControllerServerValidator().ValidateAsync(new Uri(server.Uri, "ignored/path"));

                Assert.Equal(expected, result.Status);
                Assert.Equal("/api/v1/public_keys", path);
            }
        }

        [Fact]
        public async Task ReportsUnknownErrorWhenNoServerAnswersOrItAnswersTooLate()
        {
            // The port is released right after it is found, so nothing listens there and the
            // connection attempt fails.
            var uri = new Uri($"http://127.0.0.1:{LoopbackHttpServer.FreePort()}/");

            var result = await new ControllerServerValidator().ValidateAsync(uri);

            Assert.Equal(ValidationStatus.UnknownError, result.Status);
            Assert.NotNull(result.Exception);

            using (var slow = new LoopbackHttpServer(p => { Thread.Sleep(1000); return (200, "{}"); }))
            {
                // A 200 ms client timeout against a 1000 ms handler makes the request time out. A
                // timeout maps to UnknownError, the same as a refused connection.
                var late = await new ControllerServerValidator(new HttpClient { Timeout = TimeSpan.FromMilliseconds(200) }).ValidateAsync(slow.Uri);

                Assert.Equal(ValidationStatus.UnknownError, late.Status);
            }
        }

        [Fact]
        public async Task ReportsUrlErrorForMissingOrUnbuildableUrls()
        {
            var validator = new ControllerServerValidator();

            // A null model and a URL that cannot be built both yield UrlError instead of throwing.
            Assert.Equal(ValidationStatus.UrlError, (await validator.ValidateAsync((NetworkControllerModel)null)).Status);
            Assert.Equal(ValidationStatus.UrlError, (await validator.ValidateAsync(new NetworkControllerModel("not a url", "acme"))).Status);
        }
    }
}
