/*
 * Maps the JSON body returned by the versions endpoint; VersionChecker converts it into a
 * VersionInfoModel.
 */
using System;
using Newtonsoft.Json;

namespace Dravolia.Client.Windows.Update.Models
{
    /// <summary>
    /// Wraps a version info WEB API response
    /// </summary>
    internal class VersionInfo
    {
        [JsonProperty("status")]
        public long Status { get; set; }

        [JsonProperty("data")]
        public VersionInfoData Data { get; set; }

        public class VersionInfoData
        {
            [JsonProperty("downloadable_url")]
            public Uri DownloadableUrl { get; set; }

            /// <summary>
            /// Kept as raw text; VersionChecker parses it case-insensitively into UpdateAction, and
            /// an unknown value leaves the enum's default.
            /// </summary>
            [JsonProperty("update_action")]
            public string UpdateAction { get; set; }

            [JsonProperty("auto_update")]
            public bool AllowAutomaticUpdates { get; set; }
        }
    }
}
