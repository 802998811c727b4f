/*
 * WPF helpers that bring a window in front of the user. ShowWindow makes a new T the main window
 * unless the main window already is one. ShowOnTop then shows it, restores it from minimized and
 * activates it.
 */
using System.Windows;

namespace Dravolia.Client.Windows.Extensions
{
    public static class ApplicationExtensions
    {
        public static void ShowOnTop(this Application app)
        {
            if (app?.MainWindow == null)
            {
                return;
            }

            if (!app.MainWindow.IsVisible)
            {
                app.MainWindow.Show();
            }

            if (app.MainWindow.WindowState == WindowState.Minimized)
            {
                app.MainWindow.WindowState = WindowState.Normal;
            }

            BringOnTop(app.MainWindow);
        }

        public static void ShowWindow<T>(this Application app) where T : Window, new()
        {
            // This is an exact type comparison, so a main window that is a subclass of T is still
            // replaced by a new T.
            if (app.MainWindow == null || Application.Current.MainWindow.GetType() != typeof(T))
            {
                app.MainWindow = new T();
            }

            app.ShowOnTop();
        }

        public static void BringOnTop(this Window window)
        {
            window.Activate();
           
            // Setting Topmost on and then off raises the window above the others without leaving
            // it pinned there.
            window.Topmost = true;
            window.Topmost = false;

            window.Focus();
        }
    }
}
