/*
 * An immutable payload that pairs an SDWAN notification kind with an unsigned number, matching the
 * two parameters of NotifyDelegate.
 */
namespace Dravolia.Client.Common.Sdwan.Data;

public enum SdwanNotificationType
{
    OutdatedVersion = 0,
    TunError = 1
}

public class NotifyEventArgs
{
    public NotifyEventArgs(SdwanNotificationType notificationType, ulong optional)
    {
        NotificationType = notificationType;
        Optional = optional;
    }

    public SdwanNotificationType NotificationType { get; }

    public ulong Optional { get; }
}
