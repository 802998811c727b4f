/*
 * Windows service that exposes ConnectionService over a named-pipe WCF endpoint. OnStart parses
 * the command line, then retries, through RetryExecutor, creating an endpoint address, opening the
 * host on it and writing its URI under HKLM. Clients can then look the endpoint up there. OnStop
 * disconnects the shared ConnectionManager and aborts the host. A console disconnect session event
 * also disconnects a running connection.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.ServiceModel;
using System.ServiceProcess;
using Autofac;
using CommandLine;
using Microsoft.Win32;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Common.PipeService;
using Dravolia.Client.Common.Retry;
using Dravolia.Client.WinService.Auth;
using Dravolia.Client.WinService.CommandLine;
using Dravolia.Client.WinService.Connection;

namespace Dravolia.Client.WinService
{
    public class Service : ServiceBase
    {
        /// <summary>
        /// Set only when ParseCommandLine succeeds; otherwise it throws and the start fails.
        /// StartServiceHost reads AllowedProcessPath from it.
        /// </summary>
        static StartOptions startOptions;
        ServiceHost host;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// CanHandleSessionChangeEvent must be true for the service control manager to deliver
        /// OnSessionChange.
        /// </summary>
        public Service()
        {
            InitializeComponent();
            CanHandleSessionChangeEvent = true;
        }

        public void RunAsConsole(string[] args)
        {
            OnStart(args);
            Console.WriteLine("Press any key to exit…");
            Console.ReadLine();
            OnStop();
        }

        protected override void OnSessionChange(SessionChangeDescription changeDescription)
        {
            Log.Debug($"got {changeDescription.Reason} session change event from user with sessionId: {changeDescription.SessionId}");
            var connectionManager = Locator.Container.Resolve<ConnectionManager>();

            // Only a console disconnect while connected acts; every other session event is just
            // logged.
            if (changeDescription.Reason == SessionChangeReason.ConsoleDisconnect && connectionManager.IsRunning)
            {
                Log.Debug("Disconnecting user " + Locator.Container.Resolve<IClientContext>().Username);
                connectionManager.Disconnect(true);
            }
        }

        protected override void OnStart(string[] args)
        {
            try
            {
                Log.Debug("Service OnStart");
                // Must run before the host is started, because StartServiceHost reads
                // startOptions.
                ParseCommandLine();
                var strategy = new RetryStrategy(10, TimeSpan.FromSeconds(1));
                var retryExecutor = new RetryExecutor(strategy);
                // Each attempt calls CreateEndpointAddress again, and the registry write follows
                // host.Open, so a URI is saved only after a host has opened on it.
                retryExecutor.Retry(() =>
                {
                    var endpointUri = ServiceInfo.CreateEndpointAddress();
                    StartServiceHost(endpointUri);
                    SaveEndpointToRegistry(endpointUri);
                });
            }
            catch (Exception e)
            {
                Log.Fatal(e, "Dravolia Windows Service application Cannot Start");
                throw e;
            }
        }

        protected override void OnStop()
        {
            Log.Debug("Service OnStop");
            try
            {
                // A failed disconnect is logged and swallowed, and the finally block still aborts
                // the host.
                Locator.Container.Resolve<ConnectionManager>().Disconnect(true);
            }
            catch
            {
                Log.Error("Service OnStop. Disconnect failed.");
            }
            finally
            {
                host.Abort();
            }
        }

        void StartServiceHost(Uri endpointUri)
        {
            Log.Info($"Starting host on endpoint {endpointUri}");
            var binding = new NetNamedPipeBinding();
            // Maximum timeouts keep an idle pipe session open indefinitely, which matches
            // SingleClientContext holding one session until its channel closes.
            binding.ReceiveTimeout = TimeSpan.MaxValue;
            binding.SendTimeout = TimeSpan.MaxValue;
             
            host = new ServiceHost(typeof(ConnectionService));
            host.AddServiceEndpoint(typeof(Common.PipeService.Contracts.IConnectionService), binding, endpointUri)
                .EndpointBehaviors.Add(new ServiceAuthenticationEndpointBehavior(startOptions.AllowedProcessPath));
             
            host.Open();
        }

        void SaveEndpointToRegistry(Uri endpointUri)
        {
            Log.Info($"Saving Service as key {endpointUri}");

            // Writing under HKEY_LOCAL_MACHINE needs the service's elevated rights; the key is
            // disposed when the method returns.
            using var key = Registry.LocalMachine.CreateSubKey(ServiceInfo.RegistryKey);
            key.SetValue(ServiceInfo.RegistryValueName, endpointUri.AbsoluteUri);
        }

        void ParseCommandLine()
        {
            // Unknown arguments are ignored so extra switches do not fail parsing; only
            // StartOptions fields are bound.
            new Parser(with => with.IgnoreUnknownArguments = true)
                .ParseArguments<StartOptions>(Environment.GetCommandLineArgs())
                .WithParsed(o =>
                {
                    startOptions = o;
                })
                .WithNotParsed(errors =>
                {
                    // Duplicate messages collapse: errors A, A, B give "A; B; ", which is logged
                    // and then thrown as an ArgumentException.
                    var errorText = string.Concat(errors.Select(error => $"{error}; ").Distinct());
                    Log.Error("WinService failed to parse StartOptions. " + errorText);
                    throw new ArgumentException(errorText);
                });
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.ServiceName = "Service1";
        }
    }
}
