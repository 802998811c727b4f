/*
 * Derives a token by joining the parts with hyphens and hashing the UTF-8 bytes with SHA-256,
 * returned as Base64. GenerateWithCert appends the SHA-256 thumbprint of the certificate that
 * signed the executing assembly as a final part.
 */
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Dravolia.Client.Common.Infrastructure.Logs;

namespace Dravolia.Client.Common.Infrastructure.Auth
{
    public class Token
    {
        public static string Generate(params string[] parts)
        {
            // Parts "a" and "b" become "a-b" before hashing.
            var input = string.Join("-", parts) ?? "";

            using (var sha256 = SHA256.Create())
            {
                var result = sha256.ComputeHash(Encoding.UTF8.GetBytes(input));
                return System.Convert.ToBase64String(result);
            }
        }

        public static string GenerateWithCert(params string[] parts)
        {
            return Generate(parts.Concat(new[]{GetCert()}).ToArray());
        }

        private static string GetCert()
        {
            var path = Assembly.GetExecutingAssembly().Location;
            try
            {
                return X509Certificate.CreateFromSignedFile(path)
                    .GetCertHashString(HashAlgorithmName.SHA256);
            }
            catch (CryptographicException)
            {
                // An unsigned assembly adds an empty last part, so the input still ends in a
                // hyphen and the token differs from Generate on the same parts.
                Log.Warning("dll is not signed");
                return string.Empty;
            }
        }
    }
}
