/*
 * Queries the controller's versions endpoint and turns its JSON into a VersionInfoModel. The
 * controller address and tenant are read from user settings on each call, and the GET goes through
 * RetryExecutor. A response without data yields a model with the default action and no URL.
 */
using GalaSoft.MvvmLight.Ioc;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Dravolia.Client.Common.ControllerNetwork;
using Dravolia.Client.Common.Extensions;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Common.Retry;
using Dravolia.Client.Windows.Infrastructure;
using Dravolia.Client.Windows.Update.Models;

namespace Dravolia.Client.Windows.Update
{
    public class VersionChecker : IVersionChecker
    {
        private HttpClient httpClient;

        /// <summary>
        /// SimpleIoc uses this constructor, which creates its own HttpClient; the other accepts a
        /// caller-supplied client.
        /// </summary>
        [PreferredConstructor]
        public VersionChecker() : this(new HttpClient())
        {
        }

        public VersionChecker(HttpClient httpClient)
        {
            this.httpClient = httpClient;
        }

        public async Task<VersionInfoModel> CheckForUpdates(string version)
        {
            var baseUrl = new NetworkControllerModel(UserSettings.Default.ControllerUrl, UserSettings.Default.Tenant);
            var response = await GetVersionInfoAsync(baseUrl, version);
            Log.Info("CheckForUpdates. Response = " + response?.ToJson());
            return GetUpdateInfoModel(response);
        }

        private async Task<VersionInfo> GetVersionInfoAsync(NetworkControllerModel urlModel, string currentVersion)
        {
            Log.Info("Check updates for appVersion = " + currentVersion);

            var serverUrl = urlModel.GenerateControllerUrl();
            // Resolved relative to the controller URL, so a base path that does not end in a slash
            // loses its last segment.
            var apiUrl = new Uri(serverUrl, "api/versions/windows?app_version=" + currentVersion);
            Log.Debug($"Sending request to the endpoint {apiUrl}");

            HttpResponseMessage response = null;
            await new RetryExecutor(new RetryStrategy(3, TimeSpan.FromSeconds(1)))
                .RetryAsync(async () =>
                {
                    response = await httpClient.GetAsync(apiUrl);
                });
            // The body is read and parsed without checking the HTTP status; a body that parses
            // without data ends as an empty model.
            return (await response.Content.ReadAsStringAsync()).FromJson<VersionInfo>();
        }

        private static VersionInfoModel GetUpdateInfoModel(VersionInfo response)
        {
            var updateInfo = new VersionInfoModel();
            if (response?.Data == null)
                return updateInfo;

            // Parsing ignores case, so "optional" maps to Optional; on failure updateAction keeps
            // the enum's default value.
            Enum.TryParse(response.Data.UpdateAction, true, out UpdateAction updateAction);
            updateInfo.UpdateAction = updateAction;

            updateInfo.DownloadableInstallerUrl = response.Data.DownloadableUrl;
            updateInfo.AllowAutomaticUpdates = response.Data.AllowAutomaticUpdates;

            return updateInfo;
        }
    }
}
