/*
 * Shows the token browser window modally on the UI thread and hands back its DialogResult once the
 * window closes.
 */
namespace Dravolia.Client.Windows.Services
{
    using System.Threading;
    using Dravolia.Client.Common.Extensions;
    using Dravolia.Client.Common.Infrastructure.Logs;
    using Dravolia.Client.Windows.Services.Auth.Launchers;
    using Dravolia.Client.Windows.ViewModel;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Threading;
    
    public class DialogService
    {
        public static bool? OpenTokenDialog(ViewModelBase vm, CancellationToken token)
        {
            return DispatcherHelper.UIDispatcher.Invoke(() =>
            {
                TokenBrowserWindow loginWeb = new TokenBrowserWindow(token) { DataContext = vm };
                // ShowDialog blocks until the window closes, so Invoke and this method return only
                // then.
                loginWeb.ShowDialog();
                return loginWeb.DialogResult;
            });
        }
    }
}
