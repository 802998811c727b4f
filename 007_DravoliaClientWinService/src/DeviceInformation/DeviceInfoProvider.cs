/*
 * Builds a DeviceInfo snapshot of this machine. OS and machine names come from Environment and
 * DNS, and the username comes from the shared client context. Manufacturer, model, system family,
 * BIOS serial and the laptop flag come from the WMI provider, which is resolved from Locator's
 * container.
 */
using System;
using System.Net;
using Autofac;
using Dravolia.Client.Common.Windows.DeviceDetails;

namespace Dravolia.Client.WinService.DeviceInformation
{
    public class DeviceInfoProvider : IDeviceInfoProvider
    {
        public DeviceInfo GetDeviceDetails()
        {
            // Username stays null until SingleClientContext.HandleSession has applied a connected
            // client's Windows identity.
            var clientUsername = Locator.Container.Resolve<IClientContext>()?.Username;

            var wmiProvider = Locator.Container.Resolve<IWMIDataProvider>();
            var deviceModel = wmiProvider.FindDeviceModelDetails();

            var serialNumber = wmiProvider.FindBiosSerialNumber();

            return new DeviceInfo
            {
                OsVersion = Environment.OSVersion.VersionString,
                OsName = "windows",
                FriendlyName = Environment.MachineName,
                Hostname = Dns.GetHostName(),
                Username = clientUsername,
                Manufacturer = deviceModel.Manufacturer,
                Model = deviceModel.ModelName,
                SerialNumber = serialNumber,
                DeviceType = wmiProvider.IsLaptop ? DeviceType.Laptop : DeviceType.Desktop,
                Meta = new DeviceInfoMeta
                {
                    SystemFamily = deviceModel.SystemFamily
                }
            };
        }
    }
}
