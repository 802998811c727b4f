/*
 * Opens an authentication URL by passing it straight to Process.Start, so the operating system
 * decides how to open it.
 */
using System.Diagnostics;
using Dravolia.Client.Windows.Services.Auth.Launchers;

namespace Dravolia.Client.Windows.Services.Auth
{
    public class ExternalBrowserAuthLauncher : IAuthLauncher
    {
        public ExternalBrowserAuthLauncher()
        {
        }

        public void Launch(string authUrl)
        {
            Process.Start(authUrl);
        }
    }
}
