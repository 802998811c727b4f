/*
 * Reads device details through WMI and caches each answer on this instance. A field that is null
 * has not been fetched yet. Failed queries return null, so they are tried again on the next call.
 * The laptop check runs at most once, on first access to IsLaptop.
 */
using System;
using WmiQuery = Dravolia.Client.Common.Windows.WmiQueryHelper;

namespace Dravolia.Client.Common.Windows.DeviceDetails
{
    public class WMIDataProvider : IWMIDataProvider
    {
        /// <summary>
        /// Lazy wrapper, so the up to three WMI queries behind the laptop check run only on first
        /// use.
        /// </summary>
        private readonly Lazy<bool> isLaptop;

        private WmiQuery queryHelper;

        private DeviceModel deviceModel;
        private string biosSerialNumber;
        private string diskSerialNumber;
        private string systemProductUUID;

        public WMIDataProvider()
        {
            queryHelper = new WmiQuery();
            isLaptop = new Lazy<bool>(DeviceIsLaptop);
        }

        public DeviceModel FindDeviceModelDetails()
        {
            if (deviceModel == null) {
                string[] DeviceModelProperties = { "Manufacturer", "Model", "SystemFamily" };
                // Passing a string array picks the array overload, which always returns three
                // entries in the order requested; a failed query gives three nulls, and that
                // result is still cached.
                var results = queryHelper.GetManagementObjectInfo<string>("Win32_ComputerSystem", DeviceModelProperties);
                deviceModel = new DeviceModel
                {
                    Manufacturer = results[0],
                    ModelName = results[1],
                    SystemFamily = results[2],
                };
            }

            return deviceModel;
        }

        public bool IsLaptop => isLaptop.Value;

        public string FindBiosSerialNumber()
        {
            // Like the other single-value lookups, this one stores whatever the query returned, so
            // a null result triggers another query next time.
            if (biosSerialNumber == null) {
                biosSerialNumber = queryHelper.GetManagementObjectInfo<string>("Win32_Bios", "SerialNumber");
            }

            return biosSerialNumber;
        }

        public string FindDiskSerialNumber()
        {
            if (diskSerialNumber == null) {
                diskSerialNumber = queryHelper.GetManagementObjectInfo<string>("Win32_DISKDRIVE", "SerialNumber");
            }

            return diskSerialNumber;
        }

        public string FindSystemProductUUID()
        {
            if (systemProductUUID == null) {
                systemProductUUID = queryHelper.GetManagementObjectInfo<string>("win32_computersystemproduct", "uuid");
            }

            return systemProductUUID;
        }

        private bool DeviceIsLaptop()
        {
            var chassisTypes = queryHelper.GetManagementObjectInfo<ushort[]>("Win32_SystemEnclosure", "ChassisTypes");
            // The first is true when the first chassis type reported equals 10; the later checks
            // treat any nonzero Availability on a battery or PCMCIA controller as laptop evidence.
            if (chassisTypes != null && chassisTypes.Length > 0 && chassisTypes[0] == 10) {
                return true;
            }

            // When the class has no instance or a null value, the helper returns 0, so that check
            // counts as false.
            if (queryHelper.GetManagementObjectInfo<ushort>("Win32_Battery", "Availability") > 0) {
                return true;
            }

            if (queryHelper.GetManagementObjectInfo<ushort>("Win32_PCMCIAController", "Availability") > 0) {
                return true;
            }

            return false;
        }
    }
}
