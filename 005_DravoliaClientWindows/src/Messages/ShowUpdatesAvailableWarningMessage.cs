/*
 * A message whose ShowWarning flag is set only at construction.
 */
namespace Dravolia.Client.Windows.Messages
{
    public class ShowUpdatesAvailableWarningMessage
    {
        public ShowUpdatesAvailableWarningMessage(bool showWarning)
        {
            ShowWarning = showWarning;
        }

        public bool ShowWarning { get; private set; }
    }
}
