/*
 * Downloads an installer from a URI to a local file and reports whether the certificate verifier
 * accepts it. Both public methods share one routine; the async one runs it through Task.Run. The
 * URI is validated, any existing destination file is deleted, and only a file present after
 * download reaches verification.
 */
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Dravolia.Client.Common.FileVerification;
using Dravolia.Client.Common.Infrastructure.FetchInstaller;
using Dravolia.Client.Common.Infrastructure.Logs;

namespace Dravolia.Client.Common.Infrastructure
{
    public class InstallerDownloader : IInstallerDownloader
    {
        private readonly ICertificateVerifier verifier;

        public InstallerDownloader(ICertificateVerifier verifier)
        {
            this.verifier = verifier;
        }

        public Task<bool> DownloadInstallerAsync(
            Uri installerUri,
            string destinationFileName)
        {
            return Task.Run(() => DownloadFile(installerUri, destinationFileName));
        }

        public bool DownloadInstaller(
            Uri installerUri,
            string destinationFileName)
        {
            return DownloadFile(installerUri, destinationFileName);
        }

        private bool DownloadFile(Uri installerUri, string destinationFileName)
        {
            Log.Debug("Start downloading installer");

            var validator = new UpdateUriValidator();
            // Runs outside the try, so anything it throws goes straight to the caller before any
            // file is touched.
            validator.Validate(installerUri);

            try
            {
                if (File.Exists(destinationFileName))
                {
                    File.Delete(destinationFileName);
                }

                using (var client = new WebClient())
                {
                    client.DownloadFile(installerUri, destinationFileName);
                }

                if (File.Exists(destinationFileName))
                {
                    return verifier.TryVerifyFile(destinationFileName);
                }
                else
                {
                    Log.Error("Fail to download Installer.");
                }
            }
            catch (WebException ex)
            {
                Log.Error(ex,"Fail to download Installer");
                // Web failures are logged and rethrown, so callers get the exception rather than
                // false; false comes only from a missing file or from the verifier.
                throw;
            }

            return false;
        }
    }
}
