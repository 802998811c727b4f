namespace Dravolia.Client.Common.Data
{
    /// <summary>
    /// Full client state; ConnectionStatus is the smaller set sent to the app.
    /// </summary>
    public enum SdwanState
    {
        Uninitialized,
        Offline,
        Authenticating,
        Online,
        Error,
        UnrecoverableError,
    }
}
