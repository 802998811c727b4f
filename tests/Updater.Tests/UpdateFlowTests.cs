using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using Dravolia.Client.Updater.CommandLine;
using Dravolia.Client.Updater.Exceptions;
using Dravolia.Tests;
using Xunit;

namespace Dravolia.Client.Updater.Tests
{
    public class UpdateFlowTests
    {
        /// <summary>
        /// The flow's own download step, with the downloader and verifier it builds itself.
        /// </summary>
        private static Task DownloadInstaller(Uri uri)
        {
            var flow = new UpdateFlow(new StartOptions(), new Progress<ProgressStep>());
            // DownloadInstaller is a private instance method, so the name here must match it
            // exactly.
            var step = typeof(UpdateFlow).GetMethod("DownloadInstaller", BindingFlags.NonPublic | BindingFlags.Instance);
            // Failures are expected on the returned task; one thrown before the method's first
            // await would arrive wrapped in TargetInvocationException instead.
            return (Task)step.Invoke(flow, new object[] { uri });
        }

        [Theory]
        [InlineData("ftp://127.0.0.1/DravoliaInstaller.exe")]
        public async Task RefusesAnInstallerUriThatIsNotHttp(string uri)
        {
            await Assert.ThrowsAsync<ArgumentException>(() => DownloadInstaller(new Uri(uri)));
        }

        [Fact]
        public async Task FailsWhenTheDownloadFails()
        {
            using (var server = new LoopbackHttpServer(path => (404, "missing")))
            {
                await Assert.ThrowsAsync<WebException>(() => DownloadInstaller(new Uri(server.Uri, "installer.exe")));
            }
        }

        [Fact]
        public async Task FailsTheDownloadStepWhenTheInstallerIsNotSigned()
        {
            string path = null;
            using (var server = new LoopbackHttpServer(p => { path = p; return (200, "not a signed installer"); }))
            {
                var ex = await Assert.ThrowsAsync<UpdaterException>(() => DownloadInstaller(new Uri(server.Uri, "installer.exe?v=2")));

                Assert.Equal(ProgressStep.Download, ex.CurrentStep);
                // The query string reaches the server unchanged.
                Assert.Equal("/installer.exe?v=2", path);
                // The body is saved as DravoliaInstaller.exe in the base directory before
                // verification, and the file stays there after the signature check fails.
                Assert.Equal("not a signed installer", File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DravoliaInstaller.exe")));
            }
        }

        [Fact]
        public void MessagesNameTheStepAndTheInstallersCode()
        {
            Assert.Equal("UpdateStep = Update. Start WinService failed", new UpdaterException(ProgressStep.Update, "Start WinService failed", new IOException()).Message);
            // With no detail text the message still ends in ". ", trailing space included.
            Assert.Equal("UpdateStep = Prepare. ", new UpdaterException(ProgressStep.Prepare).Message);
            Assert.Equal("Installer return value 1603", new MsiExitCodeException(1603, new IOException()).Message);
        }
    }
}
