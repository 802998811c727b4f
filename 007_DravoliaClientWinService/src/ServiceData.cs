/*
 * Static values shared by startup and crash reporting: Environment reads the Environment app
 * setting and falls back to "dev" when it is absent, and Version is the executing assembly's
 * version string.
 */
using System.Configuration;
using System.Reflection;

namespace Dravolia.Client.WinService
{
    class ServiceData
    {
        public static string Environment => ConfigurationManager.AppSettings["Environment"] ?? "dev";
        public static string Version => Assembly.GetExecutingAssembly().GetName().Version.ToString();
    }
}
