// Stand-in for the WinRT Windows.Security.Credentials PasswordVault and PasswordCredential: a
// per-user file store, one entry a line (resource, user name, password, each base64).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace Windows.Security.Credentials
{
    public sealed class PasswordCredential
    {
        private readonly PasswordVault vault;

        public PasswordCredential(string resource, string userName, string password)
        {
            Resource = resource;
            UserName = userName;
            Password = password;
        }

        internal PasswordCredential(PasswordVault vault, string resource, string userName)
        {
            this.vault = vault;
            Resource = resource;
            UserName = userName;
        }

        public string Resource { get; }
        public string UserName { get; }
        public string Password { get; private set; }

        /// <summary>
        /// Loads the stored password into Password; does nothing for a credential not read from a vault.
        /// </summary>
        public void RetrievePassword()
        {
            if (vault != null)
            {
                Password = vault.ReadPassword(Resource, UserName);
            }
        }
    }

    public sealed class PasswordVault
    {
        /// <summary>
        /// The HRESULT the vault reports for a missing entry ("element not found").
        /// </summary>
        private const int ElementNotFound = unchecked((int)0x80070490);
        private static readonly object sync = new object();
        private static readonly string storePath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PasswordVault", "vault.txt");

        /// <summary>
        /// Replaces the password of an existing entry with the same resource and user name.
        /// </summary>
        public void Add(PasswordCredential credential)
        {
            lock (sync)
            {
                var entries = ReadEntries();
                entries.RemoveAll(x => IsEntry(x, credential.Resource, credential.UserName));
                entries.Add(new[] { credential.Resource, credential.UserName, credential.Password ?? string.Empty });
                WriteEntries(entries);
            }
        }

        /// <summary>
        /// The credential comes back without its password; RetrievePassword loads it.
        /// </summary>
        public PasswordCredential Retrieve(string resource, string userName)
        {
            var entry = FindEntry(resource, userName);
            return new PasswordCredential(this, entry[0], entry[1]);
        }

        public IReadOnlyList<PasswordCredential> FindAllByResource(string resource)
        {
            List<string[]> entries;
            lock (sync)
            {
                entries = ReadEntries().Where(x => x[0] == resource).ToList();
            }

            if (entries.Count == 0)
            {
                throw NotFound();
            }

            return entries.Select(x => new PasswordCredential(this, x[0], x[1])).ToList();
        }

        public void Remove(PasswordCredential credential)
        {
            lock (sync)
            {
                var entries = ReadEntries();
                if (entries.RemoveAll(x => IsEntry(x, credential.Resource, credential.UserName)) == 0)
                {
                    throw NotFound();
                }

                WriteEntries(entries);
            }
        }

        internal string ReadPassword(string resource, string userName)
        {
            return FindEntry(resource, userName)[2];
        }

        private static string[] FindEntry(string resource, string userName)
        {
            lock (sync)
            {
                return ReadEntries().FirstOrDefault(x => IsEntry(x, resource, userName)) ?? throw NotFound();
            }
        }

        private static bool IsEntry(string[] entry, string resource, string userName)
        {
            return entry[0] == resource && entry[1] == userName;
        }

        private static Exception NotFound()
        {
            return new COMException("Element not found.", ElementNotFound);
        }

        private static List<string[]> ReadEntries()
        {
            if (!File.Exists(storePath))
            {
                return new List<string[]>();
            }

            return File.ReadAllLines(storePath)
                .Where(x => x.Length > 0)
                .Select(x => x.Split(' ').Select(f => Encoding.UTF8.GetString(Convert.FromBase64String(f))).ToArray())
                .ToList();
        }

        /// <summary>
        /// Writes a new file and then swaps it in, so a failed write leaves the old store whole.
        /// </summary>
        private static void WriteEntries(List<string[]> entries)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(storePath));
            var lines = entries.Select(x => string.Join(" ", x.Select(f => Convert.ToBase64String(Encoding.UTF8.GetBytes(f)))));
            var newPath = storePath + ".new";
            File.WriteAllLines(newPath, lines);
            if (File.Exists(storePath))
            {
                File.Replace(newPath, storePath, null);
            }
            else
            {
                File.Move(newPath, storePath);
            }
        }
    }
}
