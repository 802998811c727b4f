namespace Dravolia.Client.Windows.Notifications.TrayBalloons
{
    /// <summary>
    /// Interaction logic for ServiceUnavailableNotification.xaml
    /// </summary>
    public partial class ServiceUnavailableNotification : CustomNotificationBase
    {
        public ServiceUnavailableNotification()
        {
            // Content and text come from the matching XAML file.
            InitializeComponent();
        }
    }
}
