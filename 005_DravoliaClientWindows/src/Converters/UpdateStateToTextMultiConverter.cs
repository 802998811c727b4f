/*
 * Picks the tray-menu update caption from two bound values: the UpdateState at index 0 and, only
 * when the state is ready to update, the UpdateAction at index 1.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Dravolia.Client.Windows.Update.Models;
using Dravolia.Client.Windows.Update.ViewModels;

namespace Dravolia.Client.Windows.Converters
{
    public sealed class UpdateStateToTextMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Optional-update text is the default, so a ready state whose action is neither
            // Optional nor Mandatory still shows it.
            var header = Properties.Resources.TrayMenu_OptionalUpdate;

            var updateState = (UpdateState) values[0]; 
            if(updateState == UpdateState.ReadyToUpdate)
            {
                var action = (UpdateAction)values[1];

                if(action == UpdateAction.Optional)
                {
                    header = Properties.Resources.TrayMenu_OptionalUpdate;
                }
                if (action == UpdateAction.Mandatory)
                {                    
                    header = Properties.Resources.TrayMenu_RequiredUpdate;
                }
            }
            else if (updateState == UpdateState.Updating)
            {
                header = Properties.Resources.TrayMenu_Updating;
            }
            else 
            {
                // Every state other than ReadyToUpdate and Updating shows the retry text.
                header = Properties.Resources.TrayMenu_RetryUpdate;
            }

            return header;

        }

        object[] IMultiValueConverter.ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Conversion is one-way only; a binding that tries to write back throws.
            throw new NotSupportedException();
        }
    }
}
