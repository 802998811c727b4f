/*
 * Handles re-authorization by asking the user first: Authenticate stores the URL and shows a tray
 * balloon, and the browser opens only if the user accepts the balloon.
 * LaunchElevatedAccessAuthentication skips the prompt and opens the stored URL directly, so it
 * relies on Authenticate having stored a URL first.
 */
using System.Threading;
using GalaSoft.MvvmLight.Ioc;
using Dravolia.Client.Windows.Infrastructure;
using Dravolia.Client.Windows.Notifications.TrayBalloons;
using Dravolia.Client.Windows.Services.Auth.Launchers;

namespace Dravolia.Client.Windows.Services.Auth
{
    public class ReAuthHandler
    {
        private readonly IAuthLauncher authLuncher;
        private string authenticationUrl;
        private CancellationToken cancellationToken;

        public ReAuthHandler(IAuthLauncher authLauncher)
        {
            this.authLuncher = authLauncher;
        }

        public void Authenticate(string authUrl)
        {
            this.authenticationUrl = authUrl;
            ShowElevatedAccessNotification();
        }

        public void LaunchElevatedAccessAuthentication()
        {
            LaunchInBrowser();
        }

        private void ShowElevatedAccessNotification()
        {
            var notificationController = SimpleIoc.Default.GetInstance<ITrayNotificationController>();
            // Dispatcher.Invoke runs the balloon setup synchronously on the WPF UI thread, and the
            // caller is blocked until the notification has been handed to the controller.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                var baloon = new AuthenticationRequiredNotification();
                baloon.Closed += (object sender, bool? isAccepted) =>
                {
                    // Only an explicit true opens the browser; a false or null result, or a
                    // cancelled token, does nothing.
                    if (isAccepted == true && !cancellationToken.IsCancellationRequested)
                    {
                        LaunchInBrowser();
                    }
                };

                notificationController.ShowNotification(baloon);
            });
        }

        private void LaunchInBrowser()
        {
            authLuncher.Launch(authenticationUrl);
        }
    }
}
