/*
 * Client states carried by StateChangeDelegate, from Idle to UnrecoverableError.
 */
namespace Dravolia.Client.Common.Data
{
    public enum SdwanState
    {
        Idle,
        Connecting,
        Authenticating,
        Ready,
        Reconnecting,
        Error,
        UnrecoverableError,
    }
}
