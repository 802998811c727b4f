/*
 * Declares one method that launches authentication for a given URL.
 */
namespace Dravolia.Client.Windows.Services.Auth.Launchers
{
    public interface IAuthLauncher
    {
        void Launch(string authUrl);
    }
}
