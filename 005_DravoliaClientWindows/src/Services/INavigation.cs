/*
 * Navigates to a view by type or instance, or back.
 */
namespace Dravolia.Client.Windows.Services
{
    public interface INavigation
    {
        bool NavigateTo<T>() where T : class, new();
        bool NavigateTo(object view);
        void GoBack();
    }
}
