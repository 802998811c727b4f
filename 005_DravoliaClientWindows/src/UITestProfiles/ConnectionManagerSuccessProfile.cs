/*
 * Replaces the registered IConnectionManager with a ConnectionManagerMock that the container
 * builds itself. That mock keeps its default of reaching Online after Connect and publishes no
 * resources.
 */
using GalaSoft.MvvmLight.Ioc;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Windows.Connection;

namespace Dravolia.Client.Windows.UITestProfiles
{
    public class ConnectionManagerSuccessProfile: ITestProfile
    {
        public void Configure()
        {
            SimpleIoc.Default.Unregister<IConnectionManager>();
            SimpleIoc.Default.Register<IConnectionManager, ConnectionManagerMock>();
            Log.Info("ConnectionManagerSuccessProfile configured");
        }
    }
}
