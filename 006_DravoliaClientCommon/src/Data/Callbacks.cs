/*
 * Groups five delegate types into one settable bundle. Any of its properties may be null, since
 * nothing here assigns them. Only the token delegate returns a value: a TokenResponseData produced
 * from OauthArgs.
 */
using Dravolia.Client.Common.Data.Config;
using Dravolia.Client.Common.Data.SD;

namespace Dravolia.Client.Common.Data
{
    public delegate TokenResponseData TokenDelegate(OauthArgs args);

    public delegate void StateChangeDelegate(SdwanState state);

    public delegate void LogDelegate(SdwanLogLevel logLevel, string msg);

    public delegate void NotifyDelegate(NotificationType notificationType, ulong optional);

    public delegate void SDUpdateDelegate(SDData sdData);

    public class Callbacks
    {
        public TokenDelegate TokenDelegate { get; set; }

        public StateChangeDelegate StateChangeDelegate { get; set; }

        public LogDelegate LogDelegate { get; set; }

        public NotifyDelegate NotifyDelegate { get; set; }

        public SDUpdateDelegate SDUpdateDelegate { get; set; }
    }
}
