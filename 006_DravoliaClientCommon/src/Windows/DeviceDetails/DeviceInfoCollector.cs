/*
 * Declares device type values and two providers: one for a computer identifier with a Try variant,
 * and one for WMI-based hardware details such as the laptop flag, BIOS and disk serials, model and
 * product UUID.
 */
using System.Net.NetworkInformation;
using Dravolia.Client.Common.ControllerNetwork;
using Dravolia.Client.Common.Infrastructure.Logs;

namespace Dravolia.Client.Common.Windows.DeviceDetails
{
    public enum DeviceType { Laptop, Desktop }

    public interface IComputerIdProvider
    {
        string GetId();
        string TryGetId();
    }

    public interface IWMIDataProvider
    {
        bool IsLaptop { get; }
        
        string FindBiosSerialNumber();
        DeviceModel FindDeviceModelDetails();
        string FindDiskSerialNumber();
        string FindSystemProductUUID();
    }

}
