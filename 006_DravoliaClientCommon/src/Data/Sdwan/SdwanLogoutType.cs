namespace Dravolia.Client.Common.Data.Sdwan
{
    /// <summary>
    /// How the engine ends its session when its loop is stopped; None keeps the session.
    /// </summary>
    public enum SdwanLogoutType
    {
        None
    }
}
