/*
 * Exposes current system and application themes with a change event for each; SystemTheme fixes
 * Dark at 0 and Light at 1.
 */
using ModernWpf;
using System;

namespace Dravolia.Client.Windows.Services
{
    public enum SystemTheme
    {
        Dark = 0,
        Light = 1
    }

    public interface IThemeListener
    {
        SystemTheme CurrentSystemTheme { get; }
        ApplicationTheme CurrentApplicationTheme { get; }

        event EventHandler<SystemTheme> SystemThemeChanged;
        event EventHandler<ApplicationTheme> ApplicationThemeChanged;
    }
}
