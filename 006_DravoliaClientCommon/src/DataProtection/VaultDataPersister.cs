/*
 * Stores each value as a credential in the Windows PasswordVault, using one resource name for all
 * entries and the key as the user name. Lookups that hit the not-found error give null or an empty
 * list instead of an exception, and DeleteAll removes each stored credential under retry.
 */
using System;
using System.Collections.Generic;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Common.Retry;
using Windows.Security.Credentials;

namespace Dravolia.Client.Common.DataProtection
{
    public class VaultDataPersister : IEncryptedDataPersister
    {
        /// <summary>
        /// HResult that the catch filters treat as "no such credential"; any other error still
        /// propagates.
        /// </summary>
        private const int ElementNotFound = unchecked((int)0x80070490);
        private readonly string resourceName;
        private readonly PasswordVault vault;

        public VaultDataPersister(string resourceName)
        {
            this.resourceName = resourceName;
            vault = new PasswordVault();
        }

        public void Save(string key, string value)
        {
            var passwordCredential = new PasswordCredential(resourceName, key, value);
            vault.Add(passwordCredential);
        }

        public string Load(string key)
        {
            // Retrieve can return a credential without its password loaded, so RetrievePassword
            // fills it in before Password is read; a missing key yields null through both
            // null-conditional calls.
            var passwordCredential = FindByKey(key);
            passwordCredential?.RetrievePassword();
            return passwordCredential?.Password;
        }

        public bool Any()
        {
            return FindAllByResource().Count > 0;
        }

        public void DeleteAll()
        {
            foreach (var credential in FindAllByResource()) {
                // Each credential gets its own retry executor built from RetryStrategy(3, 50 ms).
                // A false result is logged, and the loop goes on to the next credential.
                var retryExecutor = new RetryExecutor(new RetryStrategy(3, TimeSpan.FromMilliseconds(50)));
                if (!retryExecutor.SafeRetry(() => {
                    vault.Remove(credential);
                })) {
                    Log.Error("VaultDataPersister credential remove failed");
                }
            }
        }

        private PasswordCredential FindByKey(string key)
        {
            try {
                return vault.Retrieve(resourceName, key);
            } catch (Exception ex) when (ex.HResult == ElementNotFound) {
                return null;
            }
        }

        private IReadOnlyList<PasswordCredential> FindAllByResource()
        {
            try {
                return vault.FindAllByResource(resourceName);
            } catch (Exception ex) when (ex.HResult == ElementNotFound) {
                return new List<PasswordCredential>(0);
            }
        }
    }
}
