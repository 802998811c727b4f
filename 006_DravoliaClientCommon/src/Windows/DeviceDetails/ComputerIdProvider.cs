/*
 * Produces one identifier for the machine from three WMI hardware values and caches it in a static
 * field shared by all instances. GetId throws MachineIdGenerationException only when all three
 * values are empty; TryGetId turns that case into null.
 */
using System;
using Dravolia.Client.Common.Infrastructure.Auth;
using Dravolia.Client.Common.Infrastructure.Logs;

namespace Dravolia.Client.Common.Windows.DeviceDetails
{
    public class ComputerIdProvider : IComputerIdProvider
    {
        static private IWMIDataProvider wmiDataProvider = new WMIDataProvider();

        public static IComputerIdProvider Instance { get; private set; } = new ComputerIdProvider();

        /// <summary>
        /// Shared cache; empty or whitespace means the identifier has not been computed yet.
        /// </summary>
        private static string computerId = String.Empty;

        public string GetId()
        {
            // Computed on first use, then reused; a call that fails leaves the cache empty, so the
            // next call tries again.
            if (string.IsNullOrWhiteSpace(computerId)) {
                computerId = GetMachineGuid();
            }
            return computerId;
        }

        public string TryGetId()
        {
            try {
                return GetId();
            } catch (MachineIdGenerationException) {
                return null;
            }
        }

        private string GetMachineGuid()
        {
            var motherboardId = wmiDataProvider.FindSystemProductUUID();
            var biosId = wmiDataProvider.FindBiosSerialNumber();
            var diskDriveSerialNumber = wmiDataProvider.FindDiskSerialNumber();

            // The identifier is built as long as any one of the three values is present, for
            // example a BIOS serial with no UUID and no disk serial.
            if (String.IsNullOrEmpty(motherboardId) && string.IsNullOrEmpty(biosId) && string.IsNullOrEmpty(diskDriveSerialNumber)) {
                Log.Fatal("Can't Generate unique id for this machine");
                throw new MachineIdGenerationException();
            }

            return Token.Generate(motherboardId, biosId, diskDriveSerialNumber);
        }
    }
}
