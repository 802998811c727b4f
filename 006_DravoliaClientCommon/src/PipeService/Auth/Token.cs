/*
 * Derives a token from the hyphen-joined parts and the SHA-256 thumbprint of the running
 * assembly's signing certificate. It hashes that UTF-8 text with SHA-256 and Base64-encodes the 32
 * bytes into 44 characters.
 */
using System;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Dravolia.Client.Common.Infrastructure.Logs;

namespace Dravolia.Client.Common.PipeService.Auth
{
    public class Token
    {
        public static string Generate(params string[] parts)
        {
            // Parts "a" and "b" give the text "a-b-" followed by the hex thumbprint.
            string data = string.Join("-", parts) + "-" + GetCert();

            using (SHA256 sha = SHA256.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(data)));
            }
        }

        private static string GetCert()
        {
            string path = Assembly.GetExecutingAssembly().Location;
            try
            {
                return X509Certificate.CreateFromSignedFile(path).GetCertHashString(HashAlgorithmName.SHA256);
            }
            catch (CryptographicException)
            {
                Log.Warning("dll is not signed");
                return string.Empty;
            }
        }
    }
}
