/*
 * Shows update progress: each reported ProgressStep replaces the description text with a localized
 * string. When loaded, the window moves itself to the bottom-right corner of the work area.
 */
using System;
using System.Windows;

namespace Dravolia.Client.Updater
{
    /// <summary>
    /// Interaction logic for UpdateInProgressView.xaml
    /// </summary>
    public partial class UpdateInProgressView : Window
    {
        public UpdateInProgressView(Progress<ProgressStep> progress)
        {
            InitializeComponent();
            // Subscribes in the constructor, so steps reported after the window is created are
            // shown.
            progress.ProgressChanged += OnProgressChanged;
        }

        private void OnProgressChanged(object sender, ProgressStep step)
        {
            // Dispatcher.Invoke runs the text update on the window's thread, whichever thread
            // raises the event.
            Dispatcher.Invoke(() => {
                ProgressDescription.Text = GetDescription(step);
            });
        }

        private string GetDescription(ProgressStep step)
        {
            switch (step)
            {
                case ProgressStep.Prepare:
                    return Properties.Resources.UpdateView_Preparing;
                case ProgressStep.Download:
                    return Properties.Resources.UpdateView_Download;
                case ProgressStep.Update:
                    return Properties.Resources.UpdateView_Installing;
                default:
                    // Unknown step values clear the text.
                    return string.Empty;
            }
        }

        private void HandleWindowLoaded(object sender, RoutedEventArgs e)
        {
            var workingArea = SystemParameters.WorkArea;
            // Aligns the window's right and bottom edges with the work area, inset by its margin;
            // for example, a right edge of 1920, width 400 and right margin 16 give Left = 1504.
            this.Left = workingArea.Right - this.Width - this.Margin.Right;
            this.Top = workingArea.Bottom - this.Height - this.Margin.Bottom;
        }
    }
}
