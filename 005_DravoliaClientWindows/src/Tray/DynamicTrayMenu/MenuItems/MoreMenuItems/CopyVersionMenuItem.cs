/*
 * Menu item that copies AppInfo's full version string to the clipboard when clicked.
 */
using System.Runtime.InteropServices;
using GalaSoft.MvvmLight.Command;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Windows.Infrastructure;
using Dravolia.Client.Windows.Properties;

namespace Dravolia.Client.Windows.Tray.DynamicTrayMenu.MenuItems.MoreMenuItems
{
    public class CopyVersionMenuItem : BaseMenuItem
    {
        public CopyVersionMenuItem() : base("MenuItem-Troubleshoot-Copy", Properties.Resources.TrayMenu_CopyVersionDetails)
        {
            Command = new RelayCommand(ClickHandle);
        }

        private void ClickHandle()
        {
            Log.Debug("User clicks copy version details");

            // Clipboard.SetText throws ExternalException when the clipboard can't be opened, such
            // as while another process holds it. Catching it logs the failure instead of letting
            // the click end in an exception.
            try
            {
                System.Windows.Clipboard.SetText(AppInfo.FullVersionString);
            }
            catch (ExternalException e)
            {
                Log.Error(e, "Dravolia can't access clipboard. This typically occurs when the Clipboard is being used by another process.");
            }
        }
    }
}
