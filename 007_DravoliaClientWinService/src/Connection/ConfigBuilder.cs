/*
 * Produces the ConfigData that ConnectionManager.Connect receives, either from saved user settings
 * or from a ConnectionConfig passed in. Both entry points funnel into BuildInternal, so the two
 * give the same shape. BuildInternal fixes the mode to "client" and the response to "json", and
 * adds the service version and the computer id. Log file, log level and storage folder come from
 * ConfigHelper, with the level chosen by the debug flag.
 */
using System;
using Dravolia.Client.Common.Data.Config;
using Dravolia.Client.Common.PipeService.Contracts;
using Dravolia.Client.Common.Windows.DeviceDetails;
using Dravolia.Client.WinService.Exceptions;

namespace Dravolia.Client.WinService.Connection
{
    public class ConfigBuilder : IConfigBuilder
    {
        public ConfigData Build()
        {
            return BuildInternal(
                UserSettings.Default.ControllerUri,
                UserSettings.Default.Tenant,
                UserSettings.Default.RedirectUrl,
                UserSettings.Default.DebugLogsEnabled
            );
        }

        public ConfigData FromConnectionConfig(ConnectionConfig connectionConfig)
        {
            return BuildInternal(
                connectionConfig.ControllerUrl,
                connectionConfig.Tenant,
                connectionConfig.RedirectUrl,
                connectionConfig.EnableDebugLogging
            );
        }
        /// <summary>
        /// new Uri throws when controllerUri is null or not an absolute URI, before the device-id
        /// check is reached. The id is checked after construction, and an empty one raises
        /// ConnectionConfigValidationException.
        /// </summary>
        private ConfigData BuildInternal(string controllerUri, string tenant, string redirectUrl, bool debugLogsEnabled)
        {
            var config = new ConfigData
            {
                Controller = new ControllerData()
                {
                    Mode = "client",
                    Url = new Uri(controllerUri),
                    AppVersion = ServiceData.Version,
                    Auth = new AuthData()
                    {
                        Tenant = tenant,
                        DeviceId = ComputerIdProvider.Instance.GetId(),
                        Response = "json",
                        RedirectUrl = redirectUrl
                    }
                },
                SdwanConfig = new SdwanConfigData
                {
                    LogFile = ConfigHelper.GetSdwanLogFile(),
                    LogLevel = ConfigHelper.GetSdwanLogLevelNumber(debugLogsEnabled),
                    Storage = ConfigHelper.GetSdwanStorageFolder()
                }
            };

            // Controller and Auth are always set just above, so in practice only a null or empty
            // DeviceId from ComputerIdProvider fails this check.
            if (string.IsNullOrEmpty(config?.Controller?.Auth?.DeviceId))
            {
                throw new ConnectionConfigValidationException("DeviceId can't be empty");
            }

            return config;
        }
    }
}
