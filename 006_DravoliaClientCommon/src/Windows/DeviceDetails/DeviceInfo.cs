/*
 * Plain description of a device: naming, type, hardware maker, model and serial, current user, OS
 * details, and extra metadata.
 */
namespace Dravolia.Client.Common.Windows.DeviceDetails
{
    public class DeviceInfo
    {
        public string FriendlyName { get; set; }
        public string Hostname { get; set; }
        public DeviceType DeviceType { get; set; }
        public string Manufacturer { get; set; }
        public string Model { get; set; }
        public string SerialNumber { get; set; }
        public string Username { get; set; }
        public string OsName { get; set; }
        public string OsVersion { get; set; }
        public DeviceInfoMeta Meta { get; set; }
    }
}
