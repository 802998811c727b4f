/*
 * Keeps encrypted values in an in-process dictionary, so they last only as long as this object
 * does.
 */
using System.Collections.Generic;

namespace Dravolia.Client.Common.DataProtection
{
    public class MemoryDataPersister : IEncryptedDataPersister
    {
        private readonly Dictionary<string, string> dict;

        public MemoryDataPersister()
        {
            dict = new Dictionary<string, string>();
        }

        public bool Any()
        {
            return dict.Count > 0;
        }

        public void DeleteAll()
        {
            dict.Clear();
        }

        /// <summary>
        /// Returns null for a missing key instead of throwing; Save overwrites any earlier value
        /// for the same key.
        /// </summary>
        public string Load(string key)
        {
            if (dict.ContainsKey(key)) {
                return dict[key];
            }

            return null;
        }

        public void Save(string key, string value)
        {
            dict[key] = value;
        }
    }
}
