/*
 * Chooses the light or dark resource dictionary by comparing the system background colour from
 * UISettings with opaque white. It replaces the source of the application's first merged
 * dictionary, so App.xaml must declare at least one.
 */
using System;
using System.Windows;
using Windows.UI.ViewManagement;

namespace Dravolia.Client.Updater.Themes
{
    public static class ThemeHelper
    {
        private static Windows.UI.Color lightThemeColor = Windows.UI.Color.FromArgb(255, 255, 255, 255);

        public static void InitApplicationTheme()
        {
            var backgroundColor = new UISettings().GetColorValue(UIColorType.Background);
            // Only exact opaque white (255,255,255,255) selects Light; any other background colour
            // selects Dark.
            var source = backgroundColor == lightThemeColor ? "/Themes/Light.xaml" : "/Themes/Dark.xaml";

            App.Current.Resources.MergedDictionaries[0].Source = new Uri(source, UriKind.Relative);
        }
    }
}
