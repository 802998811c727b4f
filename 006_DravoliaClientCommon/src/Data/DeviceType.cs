/*
 * Device kinds; without explicit values, Laptop is 0 and Desktop is 1.
 */
namespace Dravolia.Client.Common.Data
{
    public enum DeviceType
    {
        Laptop,
        Desktop,
    }
}
