/*
 * Controls the client core: Run with callbacks returning an int, Stop, a network-change signal,
 * property lookup by key and setting device info.
 */
using Dravolia.Client.Common.Data.Callback;
using Dravolia.Client.Common.Windows.DeviceDetails;

namespace Dravolia.Client.Common.Sdwan
{
    public interface IClient 
    {
        int Run(Common.Data.Callback.Callbacks callbacks);
        void Stop();
        void NetworkChange();
        string GetSdwanProperty(string propertyKey);
        bool SetDeviceInfo(DeviceInfo deviceInfo);
    }
}
