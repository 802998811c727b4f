namespace Dravolia.Client.Common.Data.Sdwan
{
    /// <summary>
    /// Engine options set at run time through SdwanWrapper.SetOption.
    /// </summary>
    public enum SdwanOption
    {
    }
}
