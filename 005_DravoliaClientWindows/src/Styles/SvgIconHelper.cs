/*
 * Serves theme-specific icon resources. Each property looks up a resource keyed by an icon name
 * plus the current application theme, and a theme change tells bindings to re-read every property.
 */
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using Dravolia.Client.Windows.Services;

namespace Dravolia.Client.Windows.Styles
{
    /// <summary>
    /// This class provides a central place for all the SVG Icons
    /// </summary>
    public class SvgIconHelper : ObservableObject
    {

        private static SvgIconHelper instance;

        public static SvgIconHelper Current => instance ?? (instance = new SvgIconHelper());

        private readonly IThemeListener themeListener;

        public SvgIconHelper()
        {
            // IThemeListener must be registered in SimpleIoc before Current is first read.
            themeListener = SimpleIoc.Default.GetInstance<IThemeListener>();
            themeListener.ApplicationThemeChanged += OnAppThemeChanged;
        }

        private void OnAppThemeChanged(object sender, ModernWpf.ApplicationTheme e)
        {
            // An empty property name tells WPF bindings that all properties changed.
            RaisePropertyChanged(string.Empty);
        }

        /// <summary>
        /// With the Dark theme the key is DravoliaLogo.Dark, and FindResource throws if no resource
        /// has that key.
        /// </summary>
        public object OnboardingIcon => Application.Current.FindResource($"DravoliaLogo.{themeListener.CurrentApplicationTheme}");

        //Titlebar buttons
        public object CloseIcon => Application.Current.FindResource($"CloseButtonIcon.{themeListener.CurrentApplicationTheme}");
        public object MinimizeIcon => Application.Current.FindResource($"MinimizeButtonIcon.{themeListener.CurrentApplicationTheme}");
    }
}
