namespace Dravolia.Client.Windows.Notifications.TrayBalloons
{
    /// <summary>
    /// Interaction logic for UnableToResolveNetworkNameNotification.xaml
    /// </summary>
    public partial class UnableToResolveNetworkNameNotification : CustomNotificationBase
    {
        public UnableToResolveNetworkNameNotification()
        {
            // Content and text come from the matching XAML file.
            InitializeComponent();
        }
    }
}
