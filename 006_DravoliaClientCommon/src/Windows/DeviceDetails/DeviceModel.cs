/*
 * Manufacturer, model name and system family read from WMI.
 */
namespace Dravolia.Client.Common.Windows.DeviceDetails
{
    public class DeviceModel
    {
        public string Manufacturer { get; set; }
        public string ModelName { get; set; }
        public string SystemFamily { get; set; }
    }
}
