/*
 * Asynchronously checks a version string for updates, returning a VersionInfoModel.
 */
using System.Threading.Tasks;
using Dravolia.Client.Windows.Update.Models;

namespace Dravolia.Client.Windows.Update
{
    public interface IVersionChecker
    {
        Task<VersionInfoModel> CheckForUpdates(string version);
    }
}
