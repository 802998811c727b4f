using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Dravolia.Client.Common.Infrastructure.Logs;

namespace Dravolia.Client.Common.FileVerification
{
    /// <summary>
    /// A file passes when it carries an Authenticode signature whose certificate chain is valid.
    /// </summary>
    public class FileCertificateVerifier : ICertificateVerifier
    {
        public void VerifyFile(string fileName)
        {
            // Throws when the file has no Authenticode signature or cannot be read.
            var certificate = new X509Certificate2(X509Certificate.CreateFromSignedFile(fileName));
            // Builds the chain with the default policy, which includes revocation checks.
            if (!certificate.Verify())
            {
                throw new CryptographicException($"Certificate of {fileName} is not valid");
            }
        }

        public bool TryVerifyFile(string fileName)
        {
            // Any exception is logged and reported as false, including a missing file.
            try
            {
                VerifyFile(fileName);
                return true;
            }
            catch (Exception ex)
            {
                Log.Warning(ex, $"File verification failed: {fileName}");
                return false;
            }
        }
    }
}
