/*
 * Lets a WPF WebBrowser's address be bound as a string: whenever the attached Source value
 * changes, it is turned into a Uri and assigned to the browser. A private helper reaches the
 * control's underlying COM browser through reflection to switch it to silent mode, retrying on
 * Loaded if that object does not exist yet.
 */
namespace Dravolia.Client.Windows.AttachedProperties
{
    using System;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// The bindable URL property allows for the WebBrowser control to be databound
    /// with standard WPF mechanisms.
    /// </summary>
    public class WebBrowserAP : FrameworkElement
    {
        public const string SourcePropertyName = "Source";

        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.RegisterAttached(SourcePropertyName,
                typeof(string),
                typeof(WebBrowserAP),
                new UIPropertyMetadata(string.Empty, BindableUrlPropertyChanged));

        public static string GetSource(DependencyObject obj)
        {
            return (string)obj.GetValue(SourceProperty);
        }

        public static void SetSource(DependencyObject obj, string value)
        {
            obj.SetValue(SourceProperty, value);
        }  
        
        #region Private methods

        private static void BindableUrlPropertyChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            if (d is WebBrowser browser)
            {
                string newValue = e.NewValue as string;
                // A null or empty string clears the browser's Source; any other value must be an
                // absolute URI string, or the Uri constructor throws.
                browser.Source = !string.IsNullOrEmpty(newValue) ? new Uri(newValue) : null;
            }
        }

        private static void HideScriptErrors(WebBrowser wb)
        {
            // Reads the control's private COM browser field by reflection; if there is no such
            // field, the method just returns.
            FieldInfo fi = typeof(WebBrowser).GetField("_axIWebBrowser2",
                BindingFlags.Instance | BindingFlags.NonPublic);
            if (fi == null)
            {
                return;
            }

            object browser = fi.GetValue(wb);
            if (browser == null)
            {
                wb.Loaded += (o, s) => HideScriptErrors(wb); //In case we are to early
                return;
            }

            browser.GetType().InvokeMember("Silent", BindingFlags.SetProperty, null, browser, new object[] { true });
        }

        #endregion
    }
}
