/*
 * Static application facts read from config, the assembly and the process, plus ResetApp, which
 * returns the user settings to a not-onboarded state.
 */
using System;
using System.Configuration;
using System.IO;
using System.Reflection;

namespace Dravolia.Client.Windows.Infrastructure
{
    public static class AppInfo
    {
        /// <summary>
        /// A missing Environment setting falls back to "dev".
        /// </summary>
        public static string Environment => ConfigurationManager.AppSettings["Environment"] ?? "dev";

        public static string AppGuid => "9D760822-925A-44CC-AB7A-607E23685165";

        /// <summary>
        /// Derived from the AppDomain friendly name with its extension removed, for example
        /// "App.exe" gives "App".
        /// </summary>
        public static string AppName => Path.GetFileNameWithoutExtension(AppDomain.CurrentDomain.FriendlyName);

        public static string GetVersion() =>
            Assembly.GetExecutingAssembly().GetName().Version.ToString();

        public static string LibSdwanVersion => ConfigurationManager.AppSettings["LIBSDWAN_VERSION"];

        public static string FullVersionString => $"{GetVersion()} | {LibSdwanVersion}";

        public static void ResetApp()
        {
            // The update settings are reset, the controller URL is restored to its default and
            // onboarding is cleared; the single Save at the end persists all three changes.
            UserSettings.Default.UpdateSettings.Reset();
            
            UserSettings.Default.ControllerUrl = UserSettings.Default.DefaultControllerUrl;
            UserSettings.Default.IsOnboardingCompleted = false;
            UserSettings.Default.Save();
        }

        /// <summary>
        /// An absent or unparsable value means true here, whereas NoOptionalUpdates below defaults
        /// to false.
        /// </summary>
        public static bool DefaultDebugLogEnabled =>
            bool.TryParse(ConfigurationManager.AppSettings["DefaultDebugLogEnabled"], out var defaultDebugLogEnabled)
                ? defaultDebugLogEnabled
                : true;

        public static bool NoOptionalUpdates =>
            bool.TryParse(ConfigurationManager.AppSettings["NoOptionalUpdates"], out var noOptionalUpdates)
                ? noOptionalUpdates
                : false;
    }
}
