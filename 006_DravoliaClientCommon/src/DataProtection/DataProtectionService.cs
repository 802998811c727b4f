/*
 * Holds the process-wide data protection implementation, which SetInstance can replace. Until it
 * is replaced, a do-nothing implementation stands in, so callers can use Instance without null
 * checks.
 */
namespace Dravolia.Client.Common.DataProtection
{
    public static class DataProtectionService
    {
        static DataProtectionService()
        {
            Instance = new NullDataProtection();
        }

        public static IDataProtection Instance{ get; private set; }

        public static void SetInstance(IDataProtection dataProtectionInstance)
        {
            Instance = dataProtectionInstance;
        }
    }

    /// <summary>
    /// Saves and deletes nothing; Load returns null for every key and HasData reports false.
    /// </summary>
    class NullDataProtection : IDataProtection
    {
        public void DeleteAll()
        {
        }

        public bool HasData()
        {
            return false;
        }

        public string Load(string key)
        {
            return null;
        }

        public void Save(string key, string value)
        {
        }
    }
}
