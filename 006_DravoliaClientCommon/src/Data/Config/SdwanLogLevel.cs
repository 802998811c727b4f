namespace Dravolia.Client.Common.Data.Config
{
    /// <summary>
    /// Emerg starts at 0 and Debug is 7; None is -1 so it sorts below every real level.
    /// </summary>
    public enum SdwanLogLevel
    {
        None = -1,
        Emerg,
        Alert,
        Crit,
        Err,
        Warning,
        Notice,
        Info,
        Debug
    }
}
