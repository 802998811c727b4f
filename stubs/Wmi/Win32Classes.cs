// Stands in for the WMI provider behind System.Management: answers the Win32 classes the common
// library queries from this Linux machine's own files (/sys/class/dmi/id, /sys/block,
// /sys/class/power_supply, /sys/class/net, /etc/machine-id). A file that cannot be read gives null.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.Management
{
    internal static class Win32Classes
    {
        private const string Dmi = "/sys/class/dmi/id/";

        /// <summary>
        /// Each instance maps property names (any case) to values of the types WMI gives; null for
        /// a class this stand-in does not know.
        /// </summary>
        public static IEnumerable<IDictionary<string, object>> GetInstances(string className)
        {
            switch (className.ToLowerInvariant())
            {
                case "win32_computersystem":
                    return new[] { Instance(("Manufacturer", Read(Dmi + "sys_vendor")), ("Model", Read(Dmi + "product_name")), ("SystemFamily", Read(Dmi + "product_family"))) };
                case "win32_bios":
                    return new[] { Instance(("SerialNumber", Read(Dmi + "product_serial"))) };
                case "win32_diskdrive":
                    return Directories("/sys/block")
                        .Select(x => Read(x + "/serial") ?? Read(x + "/device/serial"))
                        .Where(x => x != null)
                        .Select(x => Instance(("SerialNumber", x)));
                case "win32_computersystemproduct":
                    return new[] { Instance(("UUID", Read(Dmi + "product_uuid")?.ToUpperInvariant() ?? MachineIdAsUuid())) };
                case "win32_systemenclosure":
                    return new[] { Instance(("ChassisTypes", ushort.TryParse(Read(Dmi + "chassis_type"), out var chassisType) ? new[] { chassisType } : null)) };
                case "win32_battery":
                    // Availability 3 is "running or full power", 11 "not installed".
                    return Directories("/sys/class/power_supply")
                        .Where(x => Read(x + "/type") == "Battery")
                        .Select(x => Instance(("Availability", (ushort)(Read(x + "/present") == "0" ? 11 : 3))));
                case "win32_pcmciacontroller":
                    return Enumerable.Empty<IDictionary<string, object>>();
                case "win32_networkadapter":
                    // Loopback (type 772) is left out, as Windows lists no such adapter.
                    // NetConnectionStatus 2 is "connected", 7 "media disconnected"; a tunnel
                    // reports operstate "unknown", so carrier decides for it.
                    return Directories("/sys/class/net")
                        .Where(x => Read(x + "/type") != "772")
                        .Select(x => Instance(
                            ("Name", Path.GetFileName(x)),
                            ("Description", Path.GetFileName(x)),
                            ("ServiceName", Driver(x)),
                            ("NetConnectionStatus", (ushort)(IsConnected(x) ? 2 : 7))));
                default:
                    return null;
            }
        }

        private static IDictionary<string, object> Instance(params (string Name, object Value)[] properties)
        {
            return properties.ToDictionary(x => x.Name, x => x.Value, StringComparer.OrdinalIgnoreCase);
        }

        private static IEnumerable<string> Directories(string path)
        {
            return Directory.Exists(path) ? Directory.GetDirectories(path).OrderBy(x => x, StringComparer.Ordinal).ToList() : new List<string>();
        }

        /// <summary>
        /// The file's trimmed text, or null when it is missing, unreadable or empty.
        /// </summary>
        private static string Read(string path)
        {
            try
            {
                var text = File.ReadAllText(path).Trim();
                return text.Length > 0 ? text : null;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return null;
            }
        }

        /// <summary>
        /// The systemd machine id in the UUID form WMI gives, for machines with no readable DMI product UUID.
        /// </summary>
        private static string MachineIdAsUuid()
        {
            return Guid.TryParseExact(Read("/etc/machine-id"), "N", out var id) ? id.ToString("D").ToUpperInvariant() : null;
        }

        /// <summary>
        /// The name of the driver bound to the interface's device, as its uevent gives it; empty
        /// for a virtual interface.
        /// </summary>
        private static string Driver(string interfacePath)
        {
            var uevent = Read(interfacePath + "/device/uevent") ?? string.Empty;
            var driver = uevent.Split('\n').FirstOrDefault(x => x.StartsWith("DRIVER=", StringComparison.Ordinal));
            return driver?.Substring("DRIVER=".Length) ?? string.Empty;
        }

        private static bool IsConnected(string interfacePath)
        {
            var state = Read(interfacePath + "/operstate");
            return state == "up" || (state == "unknown" && Read(interfacePath + "/carrier") == "1");
        }
    }
}
