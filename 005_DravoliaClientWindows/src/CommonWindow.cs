/*
 * Provides a base window whose icon follows the system theme. The constructor reads the current
 * theme from the shared listener and sets the matching icon. The window then handles theme changes
 * only between Loaded and Closed, so a closed window stays subscribed to nothing.
 */
using System.Drawing;
using System.Windows;
using Dravolia.Client.Windows.Services;
using Dravolia.Client.Windows.Styles;

namespace Dravolia.Client.Windows
{
    public class CommonWindow:Window
    {
        private ITrayIconRetriever trayIcons;
        private IThemeListener listener;
        public CommonWindow()
        {
            InitializeIcon();
        }

        private void InitializeIcon()
        {
            // Each window gets its own uncached retriever, since the window changes IconTheme on
            // it.
            trayIcons = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstanceWithoutCaching<ITrayIconRetriever>();
            listener = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<IThemeListener>();
            Loaded += (sender, e) => { listener.SystemThemeChanged += OnThemeChanged; };
            Closed += (sender, e) => { listener.SystemThemeChanged -= OnThemeChanged; };
            trayIcons.IconTheme = listener.CurrentSystemTheme;
            Icon = trayIcons.ApplicationIcon;
        }

        private void OnThemeChanged(object sender, SystemTheme theme)
        {
            trayIcons.IconTheme = theme;
            // Invoke runs the assignment on the window's own thread, whatever thread raised the
            // event.
            Dispatcher.Invoke(() => Icon = trayIcons.ApplicationIcon);
        }
    }
}
