// Compile-only stand-in for ModernWpfUI's ThemeManager and ApplicationTheme, with the members the
// tray app reads; it never runs here. The theme is the one Windows sets for apps in the registry.
using Microsoft.Win32;

namespace ModernWpf
{
    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);

    public enum ApplicationTheme
    {
        Light = 0,
        Dark = 1
    }

    public class ThemeManager
    {
        private const string PersonalizeKey = @"Software\Microsoft\Windows\CurrentVersion\Themes\Personalize";

        public static ThemeManager Current { get; } = new ThemeManager();

        public ApplicationTheme ActualApplicationTheme =>
            Equals(Registry.CurrentUser.OpenSubKey(PersonalizeKey)?.GetValue("AppsUseLightTheme", 1), 0)
                ? ApplicationTheme.Dark
                : ApplicationTheme.Light;

        public event TypedEventHandler<ThemeManager, object> ActualApplicationThemeChanged;
    }
}
