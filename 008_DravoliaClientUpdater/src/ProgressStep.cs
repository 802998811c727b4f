/*
 * Update stages reported to the progress window, in the order they run.
 */
namespace Dravolia.Client.Updater
{
    public enum ProgressStep
    {
        Prepare,
        Download,
        Update
    }
}
