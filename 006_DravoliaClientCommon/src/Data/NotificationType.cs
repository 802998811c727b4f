/*
 * Notification kinds passed to NotifyDelegate and ICallbackService.Notify.
 */
namespace Dravolia.Client.Common.Data
{

    public enum NotificationType
    {
        UpdateRequired,
        TunError,
    }
}
