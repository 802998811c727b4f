/*
 * WPF converter that shows an element for true and hides it otherwise. It can invert the input and
 * can hide with either Collapsed or Hidden.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Dravolia.Client.Windows.Converters
{
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public sealed class BooleanToVisibilityConverter : IValueConverter
    {
        public bool IsInverse { get; set; }

        public Visibility HideDefaultValue { get; set; } = Visibility.Collapsed;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or any non-bool value counts as false. For example, with IsInverse set, a null
            // value becomes true and yields Visible.
            var boolValue = false;
            if (value is bool)
            {
                boolValue = (bool) value;
            }
            else if (value is bool?)
            {
                var nullable = (bool?) value;
                boolValue = nullable.HasValue ? nullable.Value : false;
            }

            if (IsInverse)
                boolValue = !boolValue;

            return boolValue ? Visibility.Visible : HideDefaultValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var result = false;
            // Collapsed and Hidden both convert back to false before inversion, as does any
            // non-Visibility value.
            if (value is Visibility)
                result = (Visibility) value == Visibility.Visible;

            if (IsInverse)
                result = !result;

            return result;
        }
    }
}
