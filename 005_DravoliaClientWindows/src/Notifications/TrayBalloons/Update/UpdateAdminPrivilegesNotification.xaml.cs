/*
 * Code-behind for four update tray notifications: admin privileges, update failed, required update
 * and optional update. Each derives from CustomNotificationBase, and each constructor only loads
 * its XAML through InitializeComponent. UpdateNotificationsListener creates the failed, optional
 * and required ones.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using Dravolia.Client.Common.Infrastructure.UriLauncher;

namespace Dravolia.Client.Windows.Notifications.TrayBalloons.Update
{
    public partial class UpdateAdminPrivilegesNotification : CustomNotificationBase
    {
        public UpdateAdminPrivilegesNotification()
        {
            InitializeComponent();
        }
    }

    public partial class UpdateFailedNotification : CustomNotificationBase
    {
        public UpdateFailedNotification()
        {
            InitializeComponent();
        }
    }

    public partial class RequiredUpdateNotification : CustomNotificationBase
    {
        public RequiredUpdateNotification()
        {
            InitializeComponent();
        }
    }

    public partial class OptionalUpdateNotification : CustomNotificationBase
    {
        public OptionalUpdateNotification()
        {
            InitializeComponent();
        }
    }
}
