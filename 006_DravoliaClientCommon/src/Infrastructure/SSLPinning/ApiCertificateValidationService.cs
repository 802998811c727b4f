using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Dravolia.Client.Common.Infrastructure.Logs;

namespace Dravolia.Client.Common.Infrastructure.SSLPinning
{
    /// <summary>
    /// From construction on, refuses every server certificate that fails validation, for all
    /// requests of the process, and logs the refusal.
    /// </summary>
    public class ApiCertificateValidationService
    {
        public ApiCertificateValidationService()
        {
            ServicePointManager.ServerCertificateValidationCallback = ValidateServerCertificate;
        }

        private static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            if (sslPolicyErrors == SslPolicyErrors.None)
            {
                return true;
            }

            Log.Error($"Server certificate {certificate?.Subject} refused: {sslPolicyErrors}");
            return false;
        }
    }
}
