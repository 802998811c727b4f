/*
 * Runs an in-app browser sign-in: it builds a view model for the auth URL, opens the token dialog
 * on the UI dispatcher and waits, then returns the token the view model captured, or null if none.
 */
namespace Dravolia.Client.Windows.Services.Auth.Launchers
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using Dravolia.Client.Windows.Models;
    using Dravolia.Client.Windows.ViewModel;
    using GalaSoft.MvvmLight.Threading;

    public class InAppBrowserAuthLauncher : IAuthLauncher
    {
        public async Task<TokenResponseModel> LaunchAsync(string authUrl, CancellationToken token)
        {
            TokenBrowserViewModel tokeBrowserVm = new TokenBrowserViewModel(authUrl);

            bool? dialogResult = null;
            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                dialogResult = DialogService.OpenTokenDialog(tokeBrowserVm, token);
            });
            
            // A cancelled token ends in OperationCanceledException here even if a response was
            // already captured.
            token.ThrowIfCancellationRequested();

            return tokeBrowserVm.TokenResponse;
        }
    }
}
