/*
 * Tray menu entry for extra sign-in: its relay command logs the click and asks the
 * ServiceOAuthListener resolved from the SimpleIoc container to start elevated-access
 * authentication. The automation id is fixed and the header comes from resources.
 */
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Windows.Services.Auth;
using Dravolia.Client.Windows.Tray.DynamicTrayMenu.MenuItems;
using Log = Dravolia.Client.Common.Infrastructure.Logs.Log;
using Resources = Dravolia.Client.Windows.Properties.Resources;

namespace Dravolia.Client.Windows.Tray.DynamicTrayMenu
{
    public class AdditionalAuthenticationMenuItem : BaseMenuItem
    {
        public AdditionalAuthenticationMenuItem() : base("MenuItem-AdditionalAuthNeeded", Dravolia.Client.Windows.Properties.Resources.TrayMenu_AdditionalAuthNeeded)
        {
            this.Command = new GalaSoft.MvvmLight.Command.RelayCommand(ClickHandle);
        }
        
        void ClickHandle()
        {
            Log.Debug("User clicks additional auth in tray");
            // The listener is looked up on each click rather than held in a field, so the
            // container must have it registered by the time the menu is used.
            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ServiceOAuthListener>().LaunchElevatedAccessAuthentication();
        }
    }
}
