/*
 * One-way WPF converter that doubles every underscore so a menu header shows it literally instead
 * of treating it as an access-key marker; for example "my_net" becomes "my__net", and non-strings
 * pass through unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Dravolia.Client.Windows.Tray.Helpers
{
    public class MenuHeaderWithUnderscoreConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string str && str.Contains("_"))
            {
                return str.Replace("_", "__");  // Replace single underscore with double underscore
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Headers are display-only, so converting back is not supported.
            throw new NotSupportedException();
        }
    }
}
