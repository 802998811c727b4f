/*
 * Thrown when no hardware value is available to build a machine identifier.
 */
using System;

namespace Dravolia.Client.Common.Windows.DeviceDetails
{
    public class MachineIdGenerationException : Exception
    {
        public MachineIdGenerationException() : base("Can't Generate unique id for this machine")
        {
        }
    }
}
