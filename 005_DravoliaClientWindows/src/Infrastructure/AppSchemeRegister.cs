/*
 * Registers the app's custom URL scheme for the current user under HKCU\SOFTWARE\Classes, so that
 * opening such a link starts this executable with the link as its argument. If the key already
 * exists, it is left as it is.
 */
using System.Reflection;
using Microsoft.Win32;
using Dravolia.Client.Common.Infrastructure;
using Dravolia.Client.Windows;

namespace Dravolia.Client.Windows.Infrastructure
{
    public static class AppSchemeRegister
    {
        private static string schemeKey = "SOFTWARE\\Classes\\" + AppPaths.Instance.DravoliaAppScheme;
        private const string FriendlyName = "Dravolia Protocol";

        public static void Register()
        {
            // Only the key's existence is checked; an existing registration that points at another
            // path is not updated.
            var key = Registry.CurrentUser.OpenSubKey(schemeKey, false);

            if (key == null)
            {
                try
                {
                    key = Registry.CurrentUser.CreateSubKey(schemeKey);
                    var executablePath = Assembly.GetExecutingAssembly().Location;

                    // The empty value name sets the key's default value, and the "URL Protocol"
                    // value marks the key as a URL scheme to the shell.
                    key.SetValue(string.Empty, "URL:" + FriendlyName);
                    key.SetValue("URL Protocol", string.Empty);

                    using var defaultIcon = key.CreateSubKey("DefaultIcon");
                    defaultIcon.SetValue(string.Empty, executablePath + ",1");

                    using var shell = key.CreateSubKey(@"shell\open\command");
                    // The command is the quoted executable path followed by the quoted "%1", so
                    // the link arrives as args[1], which is where MagicLinkParser reads it.
                    shell.SetValue(string.Empty, "\"" + executablePath + "\" \"%1\"");
                }
                finally
                {
                    key?.Close();
                }
            }
            else
            {
                key.Close();
            }
        }
    }
}
