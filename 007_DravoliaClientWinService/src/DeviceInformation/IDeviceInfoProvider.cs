using Dravolia.Client.Common.Windows.DeviceDetails;

namespace Dravolia.Client.WinService.DeviceInformation
{
    public interface IDeviceInfoProvider
    {
        /// <summary>
        /// Source of the DeviceInfo for this device.
        /// </summary>
        DeviceInfo GetDeviceDetails();
    }
}
