namespace Dravolia.Client.Windows.Connection.Service.Data
{
    /// <summary>
    /// Possible reasons for a failed channel connection.
    /// </summary>
    public enum FaultReason
    {
        /// <summary>
        /// The service side faulted, as opposed to the channel being taken by another client.
        /// </summary>
        ServiceFault,
        /// <summary>
        /// The service already has another client connected.
        /// </summary>
        AnotherClientConnected,
    }
}
