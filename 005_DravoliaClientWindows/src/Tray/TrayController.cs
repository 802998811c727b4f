/*
 * Owns the tray icon and the popup window opened from it. ShowPopup creates a view with its
 * parameterless constructor, opens a new TrayPopupShell when none is visible and navigates its
 * frame to the view, so later calls reuse an open popup and stack pages for GoBack. NavigateTo
 * returns false, and GoBack does nothing, while no popup exists. Balloon notifications use the
 * icon's custom balloon, and Dispose disposes the icon's DataContext, when it is disposable,
 * before the icon.
 */
using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using Hardcodet.Wpf.TaskbarNotification;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Windows.Notifications.TrayBalloons;
using Dravolia.Client.Windows.Services;
using Dravolia.Client.Windows.Tray.TrayPopup;

namespace Dravolia.Client.Windows.Tray
{
    public class TrayController : ITrayController, INavigation, ITrayNotificationController, IDisposable
    {
        public TrayController(TaskbarIcon notifyIcon)
        {
            TaskbarIcon = notifyIcon ?? throw new ArgumentNullException(nameof(notifyIcon));
        }

        public TaskbarIcon TaskbarIcon { get; }

        /// <summary>
        /// Null when no popup has been created; callers rely on the null-conditional chain to
        /// return false.
        /// </summary>
        private Frame PopupFrame => PopupShell?.TrayFrame;

        public TrayPopupShell PopupShell { get; private set; }

        public bool IsPopupOpened => PopupShell?.IsVisible ?? false;

        public void ShowPopup<T>()
            where T : class, new()
        {
            var view = new T();
            ShowPopupInternal(view);
        }

        public void ClosePopup()
        {
            PopupShell?.Close();
        }

        private void ShowPopupInternal(object view)
        {
            // A closed WPF window cannot be shown again, so any shell that isn't visible is
            // replaced by a new one.
            if (PopupShell == null || !PopupShell.IsVisible)
            {
                PopupShell = new TrayPopupShell();
                PopupShell.Show();

                // Bug, window is not focused, hard to close by deactivating
                PopupShell.Activate();
            }
            
            NavigateTo(view);
        }

        public bool NavigateTo<T>()
            where T : class, new()
        {
            return NavigateTo(new T());
        }

        public bool NavigateTo(object view)
        {
            // Returns false when there is no popup or when the frame cancels the navigation.
            return PopupFrame?.Navigate(view) ?? false;
        }

        public void GoBack()
        {
            // Checking CanGoBack first keeps GoBack from being called on an empty journal.
            if (PopupFrame?.CanGoBack ?? false)
            {
                PopupFrame?.GoBack();
            }
        }

        public void ShowNotification<T>()
            where T : CustomNotificationBase, new()
        {
            var notification = new T();
            ShowNotification(notification);
        }

        public void ShowNotification<T>(T notification)
            where T : CustomNotificationBase
        {
            Log.Info($"Show notification {notification}");
            
            TaskbarIcon.ShowCustomBalloon(notification, PopupAnimation.Fade, null);
            // The balloon container exists only after ShowCustomBalloon has run, so this call must
            // come second.
            notification.SetParentContainer(TaskbarIcon.CustomBalloon);
        }

        public void CloseNotification()
        {
            TaskbarIcon.CloseBalloon();
        }

        public void Dispose()
        {
            (TaskbarIcon.DataContext as IDisposable)?.Dispose();
            // The icon is disposed after its DataContext, so view models can still unhook their
            // events first.
            TaskbarIcon?.Dispose();
        }
    }
}
