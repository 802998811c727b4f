/*
 * Builds the fixed paths for the update flow. The updater ships in an Updater folder beside the
 * executable and runs from a copy under common application data, named after the app. The
 * installer is downloaded into the Updater source folder.
 */
using System;
using System.IO;
using Dravolia.Client.Windows.Infrastructure;

namespace Dravolia.Client.Windows.Update
{
    public static class UpdaterPathHelper
    {
        private const string InstallerFileName = "DravoliaInstaller.exe";
        private const string UpdaterFileName = "DravoliaUpdater.exe";

        public static string UpdaterSourceFolder => System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Updater");
        public static string UpdaterSourceFile => System.IO.Path.Combine(UpdaterSourceFolder, UpdaterFileName);

        /// <summary>
        /// This whole folder is cleared by UpdateRunner before each copy and deleted by
        /// AfterUpdateAction after a successful update.
        /// </summary>
        public static string UpdaterTargetFolder => ApplicationDataFolder;
        public static string UpdaterTargetFile => System.IO.Path.Combine(UpdaterTargetFolder, UpdaterFileName);
        
        public static string InstallerDownloadFile => Path.Combine(UpdaterSourceFolder, InstallerFileName);

        //Make an easy way to change ProgramData\Dravolia, e.g for multiple installations in server
        private static string ApplicationDataFolder =>
            System.IO.Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                AppInfo.AppName);
    }
}
