/*
 * Runs pre-connection checks through ServiceCommunication and turns a PreconnectionFault into a
 * failed result plus a tray notification. Start clears the list of failed checks and runs every
 * check against a controller URL built from user settings. Continue reruns them with the checks
 * that failed since the last Start passed as SkipChecks, so callers are expected to call Start
 * first. CallService runs the blocking service call on a thread-pool task and reports success when
 * it returns without a fault. Only FaultException<PreconnectionFault> is caught; any other
 * exception propagates to the caller.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using Dravolia.Client.Common.Infrastructure.Sentry;
using Dravolia.Client.Common.PipeService.Contracts.ConnectionFaults;
using Dravolia.Client.Windows.Connection.Service;
using Dravolia.Client.Windows.Notifications.TrayBalloons;

namespace Dravolia.Client.Windows.Connection.PreconnectionChecks
{
    public class ClientPreconnectionChecksRunner : IClientPreconnectionChecksRunner
    {
        private readonly ServiceCommunication serviceCommunication;

        /// <summary>
        /// Checks that faulted since the last Start; each fault appends one entry, so repeated
        /// faults of the same type add duplicates.
        /// </summary>
        private List<Common.PreconnectionChecks.PreconnectionCheckType> lastFailed = new List<Common.PreconnectionChecks.PreconnectionCheckType>();

        public ClientPreconnectionChecksRunner(ServiceCommunication serviceCommunication)
        {
            this.serviceCommunication = serviceCommunication;
        }

        public async Task<PreconnectionCheckResult> Start()
        {
            lastFailed.Clear();

            // Rebuilt on every call, so changes to ControllerUrl or Tenant in user settings take
            // effect on the next Start or Continue.
            var controllerUri =
              new Common.ControllerNetwork.NetworkControllerModel(UserSettings.Default.ControllerUrl, UserSettings.Default.Tenant)
                  .GenerateControllerUrl();

            return await CallService(new Common.PreconnectionChecks.PreconnectionConfig
            {
                ControllerUrl = controllerUri
            });
        }

        public async Task<PreconnectionCheckResult> Continue()
        {
            var controllerUri =
              new Common.ControllerNetwork.NetworkControllerModel(UserSettings.Default.ControllerUrl, UserSettings.Default.Tenant)
                .GenerateControllerUrl();

            var config = new Common.PreconnectionChecks.PreconnectionConfig
            {
                ControllerUrl = controllerUri,
                SkipChecks = lastFailed
            };

            return await CallService(config);
        }

        private async Task<PreconnectionCheckResult> CallService(Common.PreconnectionChecks.PreconnectionConfig config)
        {
            try
            {
                // Task.Run keeps the synchronous service call off the calling thread while it
                // waits.
                await Task.Run(() =>
                {
                    serviceCommunication.RunPreconnectionChecks(config);
                });
                return new PreconnectionCheckResult(true, "");
            }
            catch (FaultException<PreconnectionFault> fault)
            {
                Common.Infrastructure.Logs.Log.Error(fault, $"{nameof(ClientPreconnectionChecksRunner)}.{nameof(Start)} failed. " +
                    $"{fault.Detail.PreconnectionCheck} details: " +
                    $"{fault.Detail.Details}");

                return HandlePreconnectionFault(fault.Detail);
            }
        }

        private PreconnectionCheckResult HandlePreconnectionFault(PreconnectionFault fault)
        {
            // Recorded before any notification so that a later Continue skips this check.
            lastFailed.Add(fault.PreconnectionCheck);

            // Resolved from the MvvmLight SimpleIoc container on every fault.
            var notificationController = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ITrayNotificationController>();

            switch (fault.PreconnectionCheck)
            {
                case Common.PreconnectionChecks.PreconnectionCheckType.AnotherVpnIsRunning:
                    SentryClient.Current.SendMessageWithTag("Another VPN detected.", 
                        ("vpn_name", fault.Details), Sentry.SentryLevel.Info);
                    // Dispatcher.Invoke runs the delegate on the WPF UI thread and blocks until it
                    // has run.
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        notificationController.ShowNotification(new AnotherVpnIsRunningNotification());
                    });
                    return new PreconnectionCheckResult(false, "Another VPN detected.");

                case Common.PreconnectionChecks.PreconnectionCheckType.NetworkValidation:
                    SentryClient.Current.SendMessageWithTag("Unable to resolve dravolia.", 
                        ("network", fault.Details), Sentry.SentryLevel.Info);
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        notificationController.ShowNotification(new UnableToResolveNetworkNameNotification());
                    });
                    return new PreconnectionCheckResult(false, "Unable to resolve dravolia.");
                // Other check types still count as failed and are skipped on Continue, but show
                // nothing and return an empty description.
                default:
                    return new PreconnectionCheckResult(false, "");
            }
        }
    }
}
