/*
 * Groups the six callback delegates the client can raise; each is settable and may be null when no
 * handler is assigned.
 */
namespace Dravolia.Client.Common.Data.Callback
{
    public class Callbacks
    {
        public OAuthStartedDelegate OAuthStartedDelegate { get; set; }

        public OAuthFinishedDelegate OAuthFinishedDelegate { get; set; }

        public StateChangeDelegate StateChangeDelegate { get; set; }

        public LogDelegate LogDelegate { get; set; }

        public NotifyDelegate NotifyDelegate { get; set; }

        public SDUpdateDelegate SDUpdateDelegate { get; set; }
    }
}
