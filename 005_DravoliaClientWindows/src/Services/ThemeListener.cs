/*
 * Tracks two themes: the Windows system theme and the ModernWpf application theme. The system
 * theme is read from the current user's personalization registry value and refreshed whenever
 * UISettings reports a color change. Both handlers compare against the stored value and raise
 * their event only on an actual change, so repeated notifications carrying the same theme stay
 * silent.
 */
using Microsoft.Win32;
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.UI.ViewManagement;
using ModernWpf;

namespace Dravolia.Client.Windows.Services
{
    public class ThemeListener : IThemeListener
    {
        private const string ThemeRegPath = @"Software\Microsoft\Windows\CurrentVersion\Themes\Personalize";
        private const string SystemThemeRegKey = "SystemUsesLightTheme";

        public event EventHandler<SystemTheme> SystemThemeChanged;
        public event EventHandler<ModernWpf.ApplicationTheme> ApplicationThemeChanged;
        public SystemTheme CurrentSystemTheme { get; private set; }
        public ModernWpf.ApplicationTheme CurrentApplicationTheme { get; private set; }

        private readonly UISettings uiSettings;

        public ThemeListener()
        {
            uiSettings = new UISettings();
            // Both current values are read before subscribing, so events report changes relative
            // to these starting values.
            CurrentSystemTheme = GetThemeFromRegistry(SystemThemeRegKey);
            CurrentApplicationTheme = ModernWpf.ThemeManager.Current.ActualApplicationTheme;

            uiSettings.ColorValuesChanged += UiSettings_ColorValuesChanged;
            ModernWpf.ThemeManager.Current.ActualApplicationThemeChanged += OnApplicationThemeChanged;
        }

        private void OnApplicationThemeChanged(ModernWpf.ThemeManager sender, object args)
        {
            var theme = sender.ActualApplicationTheme;
            if (theme != CurrentApplicationTheme)
            {
                CurrentApplicationTheme = theme;
                ApplicationThemeChanged?.Invoke(this, theme);
            }
        }

        private void UiSettings_ColorValuesChanged(UISettings sender, object args)
        {
            var theme = GetThemeFromRegistry(SystemThemeRegKey);
            if (theme != CurrentSystemTheme)
            {
                CurrentSystemTheme = theme;
                SystemThemeChanged?.Invoke(this, theme);
            }
        }

        private SystemTheme GetThemeFromRegistry(string registryKey)
        {
            // The using declaration closes the registry key when the method returns.
            using var key = Registry.CurrentUser.OpenSubKey(ThemeRegPath);
            if (key == null)
            {
                // A missing key falls back to Dark.
                return SystemTheme.Dark;
            }
            // A missing value defaults to 0, and the raw registry number is cast straight to
            // SystemTheme, so the enum's numeric values must match the registry's.
            return (SystemTheme)key.GetValue(registryKey, 0);
        }
    }
}
