/*
 * Provides an attached DialogResult property so that a Window's dialog result can be set through
 * data binding. Setting the attached value runs a change callback that copies true or false into
 * the window's own DialogResult, which closes a window opened with ShowDialog.
 */
namespace Dravolia.Client.Windows.AttachedProperties
{

    using System.Windows;

    public class DialogWindowAP : FrameworkElement
    {
        #region Public Fields

        public const string DialogResultPropertyName = "DialogResult";

        /// <summary>
        /// Registered as bool? with a default of false. The callback only fires when the value
        /// actually changes, so setting false on a fresh window does nothing.
        /// </summary>
        public static readonly System.Windows.DependencyProperty DialogResultProperty =
            System.Windows.DependencyProperty.RegisterAttached(DialogResultPropertyName,
                typeof(bool?),
                typeof(DialogWindowAP),
                new UIPropertyMetadata(false, BindableDialogResultPropertyChanged));

        public static bool GetDialogResult(DependencyObject obj)
        {
            return (bool)obj.GetValue(DialogResultProperty);
        }

        public static void SetDialogResult(DependencyObject obj, bool value)
        {
            obj.SetValue(DialogResultProperty, value);
        }
        private static void BindableDialogResultPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Window window && e.NewValue is bool dialogResult)
            {
                // Only works on a window shown with ShowDialog; other elements, and a result set
                // back to null, are ignored.
                window.DialogResult = dialogResult;
            }
        }

        #endregion
    }
}
