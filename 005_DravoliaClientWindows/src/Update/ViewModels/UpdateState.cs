/*
 * States of the update view: ready, updating, or offering a retry.
 */
namespace Dravolia.Client.Windows.Update.ViewModels
{
    public enum UpdateState
    {
        ReadyToUpdate,
        Updating,
        RetryUpdate
    }
}
