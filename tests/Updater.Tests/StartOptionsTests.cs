using System.IO;
using CommandLine;
using Dravolia.Client.Updater.CommandLine;
using Xunit;

namespace Dravolia.Client.Updater.Tests
{
    public class StartOptionsTests
    {
        /// <summary>
        /// Path.Combine gives the separator of the platform the tests run on.
        /// </summary>
        private static readonly string AppPath = Path.Combine("Program Files", "Dravolia", "Dravolia.exe");

        /// <summary>
        /// Parsed as App.OnStartup parses the client's arguments, unknown ones ignored.
        /// </summary>
        private static ParserResult<StartOptions> Parse(params string[] args) =>
            new Parser(with => with.IgnoreUnknownArguments = true).ParseArguments<StartOptions>(args);

        [Fact]
        public void ReadsTheClientsArguments()
        {
            // The values cover a query string with "&", embedded quotes and spaces, and each must
            // come back unchanged.
            var options = ((Parsed<StartOptions>)Parse("--app-path", AppPath, "--download-uri", "https://h.test/i.exe?a=1&b=2",
                "--tenant-slug", "acme \"corp\"", "--user-id", "u 1", "--verbose", "--unknown")).Value;

            Assert.Equal(AppPath, options.AppPath);
            // AppName is the file name of the app path without its extension.
            Assert.Equal("Dravolia", options.AppName);
            // Giving a download URI is what turns on fetching the installer.
            Assert.True(options.FetchInstaller);
            Assert.Equal("https://h.test/i.exe?a=1&b=2", options.DownloadUri);
            Assert.Equal("acme \"corp\"", options.TenantSlug);
            Assert.Equal("u 1", options.UserId);
            Assert.True(options.Verbose);
        }

        [Theory]
        [InlineData("--app-path", "Dravolia.exe")]
        public void FetchesNoInstallerWithoutADownloadUri(params string[] args)
        {
            var options = ((Parsed<StartOptions>)Parse(args)).Value;

            // With no download URI, no installer is fetched.
            Assert.False(options.FetchInstaller);
        }

        [Fact]
        public void FailsWithoutAnAppPath()
        {
            // The app path is required; without it parsing fails even though a download URI is
            // given.
            Assert.Equal(ParserResultType.NotParsed, Parse("--download-uri", "https://h.test/i.exe").Tag);
        }
    }
}
