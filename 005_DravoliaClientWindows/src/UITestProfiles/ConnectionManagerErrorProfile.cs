/*
 * Replaces the registered IConnectionManager with a mock whose Connect ends in the Error state, so
 * UI tests can show a failed connection.
 */
using GalaSoft.MvvmLight.Ioc;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Windows.Connection;

namespace Dravolia.Client.Windows.UITestProfiles
{
    public class ConnectionManagerErrorProfile: ITestProfile
    {
        public void Configure()
        {
            SimpleIoc.Default.Unregister<IConnectionManager>();

            ConnectionManagerMock connectionMock = new ConnectionManagerMock();
            connectionMock.SetupConnectedState(VisualConnectivityStatus.Error);
            // Every resolve returns this one configured instance.
            SimpleIoc.Default.Register<IConnectionManager>(() => connectionMock);
            Log.Info("ConnectionManagerErrorProfile configured");
        }
    }
}
