/*
 * Launches first-time login through an injected IAuthLauncher, with an optional pause before
 * launching, and resets the app when login reports an error.
 */
using System;
using System.Threading;
using Dravolia.Client.Windows.Infrastructure;
using Dravolia.Client.Windows.Services.Auth.Launchers;

namespace Dravolia.Client.Windows.Services.Auth
{
    public class LoginHandler
    {
        static TimeSpan browserOpenDelay = TimeSpan.FromSeconds(2);

        private readonly IAuthLauncher authLauncher;

        public LoginHandler(IAuthLauncher authLauncher)
        {
            this.authLauncher = authLauncher;
        }

        /// <summary>
        /// False by default, so a caller must set it before Authenticate to get the delay.
        /// </summary>
        public bool ShouldWaitBeforeLaunch { get; set; }

        public void Authenticate(string authUrl)
        {
            // Thread.Sleep blocks the calling thread for the full two seconds before the launcher
            // runs.
            if (ShouldWaitBeforeLaunch)
                Thread.Sleep(browserOpenDelay);

            authLauncher.Launch(authUrl);
        }

        public void HandleError(string errorDescription)
        {
            AppInfo.ResetApp();
        }
    }
}
