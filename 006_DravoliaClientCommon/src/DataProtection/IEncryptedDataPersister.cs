/*
 * Same key-value shape as IDataProtection, but reports stored data through Any.
 */
namespace Dravolia.Client.Common.DataProtection
{
    public interface IEncryptedDataPersister
    {
        void Save(string key, string value);
        string Load(string key);
        void DeleteAll();
        bool Any();
    }
}
