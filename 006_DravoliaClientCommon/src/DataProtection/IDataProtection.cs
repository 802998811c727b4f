/*
 * String key-value store with load, delete-all and a has-data check.
 */
namespace Dravolia.Client.Common.DataProtection
{
    public interface IDataProtection
    {
        void Save(string key, string value);
        string Load(string key);
        void DeleteAll();
        bool HasData();
    }
}
