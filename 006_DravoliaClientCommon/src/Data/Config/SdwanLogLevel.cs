namespace Dravolia.Client.Common.Data.Config
{
    /// <summary>
    /// Emergency starts at 0 and Debug is 7; None is -1 so it sorts below every real level.
    /// </summary>
    public enum SdwanLogLevel
    {
        None = -1,
        Emergency,
        Alert,
        Critical,
        Error,
        Warning,
        Notice,
        Info,
        Debug
    }
}
