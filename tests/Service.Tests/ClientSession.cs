using System;
using System.Collections.Concurrent;
using System.Configuration;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Autofac;
using Dravolia.Client.Common.Data;
using Dravolia.Client.Common.Data.SD;
using Dravolia.Client.Common.DataProtection;
using Dravolia.Client.Common.Infrastructure;
using Dravolia.Client.Common.PipeService;
using Dravolia.Client.Common.PipeService.Contracts;
using Dravolia.Client.WinService.Connection;

namespace Dravolia.Client.WinService.Tests
{
    /// <summary>
    /// A client's session with the service as Locator wires it, from reset user settings: under Mono
    /// an OperationContext's channel is also its callback channel, so this records every callback the
    /// client gets.
    /// </summary>
    public sealed class ClientSession : CommunicationObject, IContextChannel, ICallbackService, IDisposable
    {
        static ClientSession()
        {
            AppPaths.Init("dev");
            // Mono's Reset resets only the values already read, so the stored ones are read first.
            _ = Settings["Tenant"];
        }

        public ClientSession()
        {
            Settings.Reset();
            DataProtectionService.SetInstance(new EncryptedDataProtection("tests", new MemoryDataPersister()));
            Locator.Configure();
            OperationContext.Current = new OperationContext(this);
            // Mono's OperationContext has no security context: the first call claims the session and
            // then fails reading its Windows identity; the session's later calls pass.
            Xunit.Assert.Throws<NullReferenceException>(() => Locator.Container.Resolve<IClientContext>().HandleSession(OperationContext.Current));
            Service = new ConnectionService();
        }

        /// <summary>The service's UserSettings, which it keeps internal.</summary>
        internal static ApplicationSettingsBase Settings =>
            (ApplicationSettingsBase)typeof(ConnectionService).Assembly.GetType("Dravolia.Client.WinService.UserSettings").GetProperty("Default").GetValue(null);

        public ConnectionService Service { get; }

        public ConnectionManager Manager => Locator.Container.Resolve<ConnectionManager>();

        public ConcurrentQueue<string> Calls { get; } = new ConcurrentQueue<string>();

        /// <summary>The state is set before its callback is sent, so both are waited for.</summary>
        public bool WaitFor(ConnectionStatus state) =>
            System.Threading.SpinWait.SpinUntil(() => Service.State() == state && Calls.Contains($"State {state}"), 10000);

        public void Dispose()
        {
            Manager.Disconnect();
            Locator.Container.Dispose();
            OperationContext.Current = null;
        }

        public void OnStateChanged(ConnectionStatus state) => Calls.Enqueue($"State {state}");
        public void OnOAuthStarted(string authUrl, OauthType oauthType) => Calls.Enqueue($"OAuthStarted {oauthType} {authUrl}");
        public void OnOAuthFinished(OauthType oauthType, int errorCode, string errorMessage) => Calls.Enqueue($"OAuthFinished {oauthType} {errorCode}");
        public void Notify(NotificationType notificationType, ulong optional) => Calls.Enqueue($"Notify {notificationType}");
        public void SDChanged(SDData sd) => Calls.Enqueue($"SD {sd.User.Email} {string.Join(",", sd.Resources.Select(r => r.Name))}");

        public string SessionId { get; } = Guid.NewGuid().ToString();
        public bool AllowOutputBatching { get; set; }
        public IInputSession InputSession => null;
        public EndpointAddress LocalAddress => null;
        public TimeSpan OperationTimeout { get; set; }
        public IOutputSession OutputSession => null;
        public EndpointAddress RemoteAddress => null;
        public IExtensionCollection<IContextChannel> Extensions => null;
        public T GetProperty<T>() where T : class => null;
        protected override TimeSpan DefaultCloseTimeout => TimeSpan.Zero;
        protected override TimeSpan DefaultOpenTimeout => TimeSpan.Zero;
        protected override void OnAbort() { }
        protected override void OnClose(TimeSpan timeout) { }
        protected override void OnOpen(TimeSpan timeout) { }
        protected override IAsyncResult OnBeginClose(TimeSpan timeout, AsyncCallback callback, object state) => throw new NotSupportedException();
        protected override IAsyncResult OnBeginOpen(TimeSpan timeout, AsyncCallback callback, object state) => throw new NotSupportedException();
        protected override void OnEndClose(IAsyncResult result) { }
        protected override void OnEndOpen(IAsyncResult result) { }
    }
}
