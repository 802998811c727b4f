/*
 * Encrypts string values with Windows DPAPI, using the caller's entropy and scope, and passes the
 * Base64 ciphertext to a persister keyed by name. Load reverses this: it fetches the text, decodes
 * Base64, decrypts and reads the bytes as UTF-8. Data saved with one entropy and scope can only be
 * read back with the same pair. Any failure in Save or Load is logged and rethrown as
 * DataProtectionException.
 */
using Dravolia.Client.Common.Infrastructure.Logs;
using System;
using System.Security.Cryptography;
using System.Text;

namespace Dravolia.Client.Common.DataProtection
{
    public class EncryptedDataProtection : IDataProtection
    {
        private readonly byte[] entropy;
        private readonly DataProtectionScope scope;
        private readonly IEncryptedDataPersister persister;

        /// <summary>
        /// The scope defaults to CurrentUser, so by default only the same Windows account can
        /// decrypt what it saved.
        /// </summary>
        public EncryptedDataProtection(byte[] entropy, IEncryptedDataPersister persister, DataProtectionScope scope = DataProtectionScope.CurrentUser)
        {
            this.entropy = entropy;
            this.scope = scope;
            this.persister = persister;
        }

        /// <summary>
        /// The entropy string is turned into UTF-8 bytes, so the same string always gives the same
        /// entropy.
        /// </summary>
        public EncryptedDataProtection(string entropyStr, IEncryptedDataPersister persister, DataProtectionScope scope = DataProtectionScope.CurrentUser)
            : this(Encoding.UTF8.GetBytes(entropyStr), persister, scope)
        {
        }

        public void Save(string key, string value)
        {
            try {
                // A null value makes GetBytes throw, and that error also ends up wrapped in
                // DataProtectionException.
                var encryptedData = Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(value), entropy, scope));
                persister.Save(key, encryptedData);
            } catch (Exception ex) {
                var message = $"Failed to Save key: {key}.";
                Log.Error(ex, message);
                throw new DataProtectionException(message, ex);
            }
        }

        public string Load(string key)
        {
            try {
                var encryptedData = persister.Load(key);

                // A key that was never saved gives null rather than an exception.
                if (encryptedData == null) {
                    return null;
                }

                var data = ProtectedData.Unprotect(
                    Convert.FromBase64String(encryptedData),
                    entropy,
                    scope);

                return Encoding.UTF8.GetString(data);
            } catch (Exception ex) {
                var message = "failed to load key: " + key;
                Log.Error(ex, message);

                throw new DataProtectionException(message, ex);
            }
        }

        /// <summary>
        /// DeleteAll and HasData go straight to the persister; unlike Save and Load, their errors
        /// are not wrapped.
        /// </summary>
        public void DeleteAll()
        {
            persister.DeleteAll();
        }

        public bool HasData()
        {
            return persister.Any();
        }
    }
}
