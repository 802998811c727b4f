/*
 * Closes this window when a given cancellation token is signalled, with the token passed to the
 * constructor or registered later; the registration is released on close.
 */
using System;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Shell;
using Hardcodet.Wpf.TaskbarNotification;
using Dravolia.Client.Windows.Extensions;

namespace Dravolia.Client.Windows
{
    /// <summary>
    /// Interaction logic for TokenBrowserWindow.xaml
    /// </summary>
    public partial class TokenBrowserWindow: CommonWindow
    {
        private CancellationTokenRegistration tokenRegistration;

        public TokenBrowserWindow()
        {
            InitializeComponent();
        }

        public TokenBrowserWindow(CancellationToken token)
        {
            InitializeComponent();
            RegisterCancellation(token);
        }

        public void RegisterCancellation(CancellationToken token)
        {
            // An already-canceled token runs the callback immediately, on this thread.
            this.tokenRegistration = token.Register(() => OnCanceled());
        }

        private void OnCanceled()
        {
            // The callback may run on whichever thread cancels the token, so Close is queued on
            // the UI dispatcher.
            System.Windows.Application.Current.Dispatcher.InvokeAsync(() =>
            {
                this.Close();
            });
        }

        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            this.BringOnTop();
        }

        private void Window_Closed(object sender, System.EventArgs e)
        {
            // Unregisters so a later cancellation no longer reaches this closed window.
            this.tokenRegistration.Dispose();
        }
    }
}
