/*
 * Runs WQL queries of the form "SELECT <properties> FROM <class>" and reads the first returned
 * object. Any failure is logged as a warning and gives default values, so callers never see WMI
 * exceptions.
 */
using System;
using System.Linq;
using System.Management;
using Dravolia.Client.Common.Infrastructure.Logs;

namespace Dravolia.Client.Common.Windows
{
    public class WmiQueryHelper
    {
        public T GetManagementObjectInfo<T>(string section, string property)
        {
            T Result = default(T);

            try {
                // Example: ("Win32_Bios", "SerialNumber") runs "SELECT SerialNumber FROM
                // Win32_Bios"; later instances are ignored.
                using (ManagementObjectSearcher MOS = new ManagementObjectSearcher("SELECT " + property + " FROM " + section)) {
                    ManagementObject MO = MOS.Get().OfType<ManagementObject>().FirstOrDefault();

                    if (MO != null) {
                        // The cast must match the WMI type. Unboxing a null property into a value
                        // type throws, which is caught and leaves default(T), for example 0 for
                        // ushort.
                        Result = (T)MO[property];
                    }
                }
            } catch (Exception e) {
                Log.Warning(e, $"WMI query failed: ({section},{property})");
                // Ignore
            }

            return Result;
        }

        public T[] GetManagementObjectInfo<T>(string section, params string[] properties)
        {
            // The array always has one slot per property, so callers can index it even when
            // nothing was found.
            T[] Result = new T[properties.Length];

            string PropertiesStr = String.Join(",", properties);
            try {
                using (ManagementObjectSearcher MOS = new ManagementObjectSearcher("SELECT " + PropertiesStr + " FROM " + section)) {
                    ManagementObject MO = MOS.Get().OfType<ManagementObject>().FirstOrDefault();

                    // Slots keep their defaults when no object is found. A cast failure at slot i
                    // leaves the earlier slots filled and the later ones at default.
                    if (MO != null) {
                        for (int i = 0; i < properties.Length; i++) {
                            Result[i] = (T)MO[properties[i]];
                        }
                    }
                }
            } catch (Exception e) {
                Log.Warning(e, $"WMI query failed: ({section},{properties})");
                // Ignore
            }

            return Result;
        }
    }
}
