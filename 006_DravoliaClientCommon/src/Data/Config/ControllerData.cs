/*
 * Plain settings for reaching the controller (mode, URL, app version) and the authentication data
 * sent with it.
 */
using System;

namespace Dravolia.Client.Common.Data.Config
{
    public class ControllerData
    {
        public string Mode { get; set; }

        public Uri Url { get; set; }

        public AuthData Auth { get; set; }

        public string AppVersion { get; set; }
    }

    public class AuthData
    {
        public string DeviceId { get; set; }

        public string Tenant { get; set; }

        public string Response { get; set; }

        public string RedirectUrl { get; set; }
    }
}
