/*
 * Handles a magic link at startup and hosts the pipe service that receives forwarded links. Run
 * parses the link from the command line. If another instance is running, Run sends the settings to
 * that instance's MagicLinkOperations pipe; otherwise it resets settings and stores the network
 * locally. Listen opens that pipe in the receiving instance, and the static field holds its
 * server.
 */
using System;
using GalaSoft.MvvmLight.Ioc;
using Dravolia.Client.Common.Extensions;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Common.Retry;
using Dravolia.Client.Windows.Communication;
using Dravolia.Client.Windows.Connection;
using Dravolia.Client.Windows.Extensions;
using Dravolia.Client.Windows.Infrastructure;
using Dravolia.Client.Windows.Infrastructure.MagicLink;

namespace Dravolia.Client.Windows.Infrastructure.MagicLink
{
    public class MagicLinkExecutor
    {
        private const string MagicLinkEndpoint = "MagicLinkOperations";
        private static CommunicationServer server;
        
        public static void Run(string[] commandLineArgs = null)
        {
            // This is checked before any parsing, so a link is ignored whenever this process's
            // settings mark onboarding as complete.
            if (UserSettings.Default.IsOnboardingCompleted)
            {
                Log.Warning("Ignore magic link. App is already configured.");
                return;
            }
          
            // Defaults to the process's own arguments, where args[0] is the program and args[1] is
            // the link.
            commandLineArgs = commandLineArgs ?? Environment.GetCommandLineArgs();

            try
            {
                MagicLinkParser magicLinkParser = new MagicLinkParser();
                MagicLinkSettings settings = magicLinkParser.Parse(commandLineArgs);

                if (settings != null)
                {
                    Log.Info("Start MagicLink execution with " + settings.NetworkName);

                    if (AppAlreadyRunning())
                    {
                        // Each attempt opens a new channel and calls ChangeSettings on the other
                        // instance, with retries following RetryStrategy(3, 1d).
                        var retryExecutor = new RetryExecutor(new RetryStrategy(3, 1d));
                        retryExecutor.Retry(() =>
                        {
                            var client = CommunicationClient.Open<IMagicLinkServiceContract>(MagicLinkEndpoint);
                            client.ChangeSettings(settings);
                        });
                    }
                    else
                    {
                        // With no other instance running, this process applies the link itself,
                        // the same way MagicLinkServiceContract does, but without showing a
                        // window.
                        AppInfo.ResetApp();
                        UserSettings.Default.SaveValidNetwork(settings.NetworkName);
                    }
                }
            }
            catch (System.ServiceModel.EndpointNotFoundException ex)
            {
                // Only EndpointNotFoundException is caught and logged here; other exceptions
                // propagate out of Run.
                Log.Error("failed to operate magic link", ex);
            }
        }

        public static void Listen()
        {
            server = new CommunicationServer();
            server.Listen<MagicLinkServiceContract>(MagicLinkEndpoint);
        }

        private static bool AppAlreadyRunning()
        {
            return ProcessExtensions.AnotherInstanceOfCurrentAppIsRunning();
        }
    }
}
