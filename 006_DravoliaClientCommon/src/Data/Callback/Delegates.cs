/*
 * Declares the callback signatures for reporting log lines, notifications, OAuth start and finish,
 * SD data updates and state changes.
 */
using Dravolia.Client.Common.Data.Config;
using Dravolia.Client.Common.Data.SD;


namespace Dravolia.Client.Common.Data.Callback
{
    public delegate void LogDelegate(SdwanLogLevel logLevel, string msg);

    public delegate void NotifyDelegate(NotificationType notificationType, ulong optional);            

    public delegate void OAuthFinishedDelegate(OauthFinishedArgs args);
    
    public delegate void OAuthStartedDelegate(OauthArgs args);

    public delegate void SDUpdateDelegate(SDData sdData);
    
    public delegate void StateChangeDelegate(SdwanState state);
}
