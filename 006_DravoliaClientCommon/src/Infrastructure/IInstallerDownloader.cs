/*
 * Downloads an installer from a URI to a local file, in async and blocking forms, both reporting a
 * bool.
 */
using System;
using System.Threading.Tasks;

namespace Dravolia.Client.Common.Infrastructure
{
    public interface IInstallerDownloader
    {
        Task<bool> DownloadInstallerAsync(Uri installerUri, string destinationFileName);
        bool DownloadInstaller(Uri installerUri, string destinationFileName);
    }
}
