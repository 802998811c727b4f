using System;

namespace Dravolia.Client.Windows.Update.Models
{
    /// <summary>
    /// Representation of version information received from the controller.
    /// </summary>
    public class VersionInfoModel
    {
        /// <summary>
        /// Gets a value indicating whether any updates are available
        /// </summary>
        public bool UpdatesAvailable => this.UpdateAction != UpdateAction.None;

        /// <summary>
        /// Gets or sets the recommended update action
        /// </summary>
        public UpdateAction UpdateAction { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the client is allowed 
        /// to update automatically
        /// </summary>
        public bool AllowAutomaticUpdates { get; set; }

        /// <summary>
        /// Gets or sets the direct download link to the update executable
        /// </summary>
        public Uri DownloadableInstallerUrl { get; set; }

        /// <summary>
        /// Gets a value indicating whether the client can update itself automatically.
        /// </summary>
        public bool CanUpdate => UpdatesAvailable && AllowAutomaticUpdates;

    }
}
