namespace Dravolia.Client.Windows.Notifications.TrayBalloons
{
    /// <summary>
    /// Interaction logic for AnotherVpnIsRunningNotification.xaml
    /// </summary>
    public partial class AnotherVpnIsRunningNotification : CustomNotificationBase
    {
        public AnotherVpnIsRunningNotification()
        {
            // Content and text come from the matching XAML file.
            InitializeComponent();
        }
    }
}
