/*
 * Entry point. It sets up logging, application paths, crash reporting, an unhandled-exception hook
 * and the data-protection instance, then builds the container and runs Service. Order matters:
 * AppPaths.Init must precede the VaultDataPersister that reads AppPaths.Instance.
 * Locator.Configure must precede Service, because Service and the exception handler resolve from
 * the container. Interactive launches run the service inline through RunAsConsole; otherwise the
 * service control manager hosts it.
 */
using System;
using System.Security.Cryptography;
using System.ServiceProcess;
using Autofac;
using Dravolia.Client.Common.DataProtection;
using Dravolia.Client.Common.Infrastructure;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Common.Infrastructure.Logs.NLog;
using Dravolia.Client.Common.Infrastructure.Sentry;
using Dravolia.Client.Common.Windows;
using Dravolia.Client.Common.Windows.DeviceDetails;
using Dravolia.Client.WinService.Connection;

namespace Dravolia.Client.WinService
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            NLogManager.Current.Init();
            NLogManager.Current.SetDebugMode(UserSettings.Default.DebugLogsEnabled);
            AppPaths.Init(ServiceData.Environment);
            Common.Infrastructure.Sentry.SentryClient.Current.Init(new ServiceSentryData(), UserSettings.Default.ShareCrashReportsEnabled);
            // Hooked before Locator.Configure. An exception that occurs before then finds
            // Container null, and the failed Resolve is caught and logged in the handler.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            DataProtectionService.SetInstance(new EncryptedDataProtection(ComputerIdProvider.Instance.GetId(), new VaultDataPersister(AppPaths.Instance.DravoliaAppScheme), DataProtectionScope.CurrentUser));
            
            Log.Debug("Start Dravolia WinService");
            EnvironmentInfo.LogEnvironmentReport();
            Locator.Configure();
            // True for a console or desktop launch, where OnStart and OnStop are driven directly
            // instead of by the service control manager.
            if (Environment.UserInteractive)
            {
                var service = new Service();
                service.RunAsConsole(args);
            }
            else
            {
                ServiceBase.Run(new[] { new Service() });
            }
        }

        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Log.Fatal(e.ExceptionObject as Exception, "Got Unhandled exception");
            try
            {
                Locator.Container.Resolve<ConnectionManager>().Disconnect(false);
            }
            catch
            {
                Log.Error("UnhandledException handler. Disconnect failed");
            }
        }
    }
}
