using System.IO;
using CommandLine;

namespace Dravolia.Client.Updater.CommandLine
{
    /// <summary>
    /// AppName and FetchInstaller are derived from the parsed values, so they are not options
    /// themselves.
    /// </summary>
    class StartOptions
    {
        /// <summary>
        /// Gets dravolia.exe application name
        /// </summary>
        public string AppName => Path.GetFileNameWithoutExtension(this.AppPath);
        
        /// <summary>
        /// Gets or sets dravolia.exe application path
        /// </summary>
        [Option("app-path", Required = true)]
        public string AppPath { get; internal set; }

        /// <summary>
        /// Gets true if need download an installer first
        /// </summary>
        public bool FetchInstaller => !string.IsNullOrEmpty(this.DownloadUri);

        /// <summary>
        ///  Gets or sets seriver url to download an installer
        /// </summary>
        [Option("download-uri")]
        public string DownloadUri { get; set; }

        /// <summary>
        /// This value is used only to tag Sentry events and may be absent.
        /// </summary>
        [Option("tenant-slug")]
        public string TenantSlug { get; set; }

        [Option("user-id")]
        public string UserId { get; set; }

        /// <summary>
        /// This switch takes effect only when LogEnabled is true, because logging is initialized
        /// only then.
        /// </summary>
        [Option('v', "verbose")]
        public bool Verbose { get; internal set; }
    }
}
