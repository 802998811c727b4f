/*
 * Exposes a LoadPopupShell command for binding; the RelayCommand is created on first read and the
 * same instance is returned afterward.
 */
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace Dravolia.Client.Windows.Tray.TrayPopup
{
    public class TrayPopupShellViewModel : ViewModelBase
    {
        private ICommand loadPopupShell;

        public ICommand LoadPopupShell => loadPopupShell ?? (loadPopupShell = new RelayCommand(Load));

        private void Load()
        {
        }
    }
}
