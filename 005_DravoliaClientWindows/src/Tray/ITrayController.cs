/*
 * Adds to INavigation a popup shown by type, closed, and checked for openness.
 */
using System.Windows.Controls;
using Dravolia.Client.Windows.Services;

namespace Dravolia.Client.Windows.Tray
{
    public interface ITrayController : INavigation
    {
        bool IsPopupOpened { get; }
        void ShowPopup<T>() where T : class, new();
        void ClosePopup();
    }
}
