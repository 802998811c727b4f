/*
 * Declares one Configure method for a UI test profile.
 */
namespace Dravolia.Client.Windows.UITestProfiles
{
    public interface ITestProfile
    {
        void Configure();
    }
}
