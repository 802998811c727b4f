/*
 * Carries three settable strings (manufacturer, model name, system family) with no validation or
 * defaults.
 */
namespace Dravolia.Client.WinService.DeviceInformation
{
    internal class DeviceModel
    {
        public string Manufacturer { get; set; }
        public string ModelName { get; set; }
        public string SystemFamily { get; set; }
    }
}
