/*
 * Turns update events into tray notifications. The constructor subscribes to the update service's
 * UpdateActionChanged and to PropertyChanged on the update settings, and never unsubscribes, so
 * each instance reacts for as long as those sources raise events. Both handlers resolve the
 * notification controller from SimpleIoc and show notifications through the UI dispatcher.
 */
using System.ComponentModel;
using System.Windows;
using GalaSoft.MvvmLight.Ioc;
using Dravolia.Client.Windows.Update;
using Dravolia.Client.Windows.Update.Models;

namespace Dravolia.Client.Windows.Notifications.TrayBalloons.Update
{
    public class UpdateNotificationsListener
    {
        public UpdateNotificationsListener(IUpdateService updateService)
        {
            updateService.UpdateActionChanged += NewVersionIsAvailable;
            UserSettings.Default.UpdateSettings.PropertyChanged += OnSettingsChanged;
        }

        void OnSettingsChanged(object sender, PropertyChangedEventArgs e)
        {
            // This reacts only to LastUpdateFailed, and only when it has become true; resetting it
            // to false shows nothing.
            if (e.PropertyName == nameof(Settings.UpdateSettingsGroup.LastUpdateFailed))
            {
                if (UserSettings.Default.UpdateSettings.LastUpdateFailed)
                {
                    var displayer = SimpleIoc.Default.GetInstance<ITrayNotificationController>();

                    // Notification controls are WPF objects, so they are created and shown on the
                    // UI thread, and Invoke blocks the raising thread until that is done.
                    Application.Current.Dispatcher.Invoke(() =>
                        displayer.ShowNotification(new UpdateFailedNotification())
                    );
                }
            }
        }

        private void NewVersionIsAvailable(object sender, UpdateActionEventArgs e)
        {
            // A None action returns before the dispatcher is touched.
            if (e.UpdateAction == UpdateAction.None)
            {
                return;
            }

            var displayer = SimpleIoc.Default.GetInstance<ITrayNotificationController>();

            Application.Current.Dispatcher.Invoke(() =>
            {
                // An optional update is shown only when AllowAutomaticUpdates is true, a mandatory
                // update is always shown, and any other action shows nothing.
                if (e.UpdateAction == UpdateAction.Optional && e.AllowAutomaticUpdates)
                {
                    displayer.ShowNotification(new OptionalUpdateNotification());
                }

                if (e.UpdateAction == UpdateAction.Mandatory)
                {
                    displayer.ShowNotification(new RequiredUpdateNotification());
                }
            });
        }
    }
}
