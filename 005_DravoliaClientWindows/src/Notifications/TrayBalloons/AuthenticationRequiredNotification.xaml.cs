namespace Dravolia.Client.Windows.Notifications.TrayBalloons
{
    /// <summary>
    /// Interaction logic for AuthenticationRequiredNotification.xaml
    /// </summary>
    public partial class AuthenticationRequiredNotification : CustomNotificationBase
    {
        public AuthenticationRequiredNotification()
        {
            // Content and text come from the matching XAML file.
            InitializeComponent();
        }
    }
}
