/*
 * Hands a command the target Uri of a navigation that is about to happen, taken from
 * NavigatingCancelEventArgs.
 */
using System;
using System.Windows.Navigation;
using GalaSoft.MvvmLight.Command;

namespace Dravolia.Client.Windows.Converters
{
    class NavigationCancelArgsConverter : IEventArgsConverter
    {
        public object Convert(object value, object parameter)
        {
            return (value as NavigatingCancelEventArgs).Uri;
        }
    }
}
