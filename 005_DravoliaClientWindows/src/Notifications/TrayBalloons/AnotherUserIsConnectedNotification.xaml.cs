namespace Dravolia.Client.Windows.Notifications.TrayBalloons
{
    /// <summary>
    /// Interaction logic for AnotherUserIsConnectedNotification.xaml
    /// </summary>
    public partial class AnotherUserIsConnectedNotification : CustomNotificationBase
    {
        public AnotherUserIsConnectedNotification()
        {
            // Content and text come from the matching XAML file.
            InitializeComponent();
        }
    }
}
