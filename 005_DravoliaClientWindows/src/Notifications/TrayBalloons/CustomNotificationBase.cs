using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Dravolia.Client.Windows.Notifications.TrayBalloons
{
    /// <summary>
    /// Base of the tray balloons. Closed tells whether the user accepted the balloon (true),
    /// dismissed it (false) or it closed otherwise (null).
    /// </summary>
    public class CustomNotificationBase : UserControl
    {
        private Popup parentContainer;
        private bool? isAccepted;

        public event EventHandler<bool?> Closed;

        public void SetParentContainer(Popup popup)
        {
            parentContainer = popup;
            if (parentContainer != null)
                parentContainer.Closed += (sender, e) => Closed?.Invoke(this, isAccepted);
        }

        protected void Accept(object sender, RoutedEventArgs e) => Close(true);

        protected void Dismiss(object sender, RoutedEventArgs e) => Close(false);

        private void Close(bool accepted)
        {
            isAccepted = accepted;
            if (parentContainer != null)
                parentContainer.IsOpen = false;
        }
    }
}
