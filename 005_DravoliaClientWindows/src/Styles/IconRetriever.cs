/*
 * Supplies tray icon paths whose folder switches with IconTheme, and the application icon taken
 * from embedded resources for the current environment.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Dravolia.Client.Windows.Infrastructure;
using Dravolia.Client.Windows.Properties;
using Dravolia.Client.Windows.Services;

namespace Dravolia.Client.Windows.Styles
{
    public class IconRetriever : ITrayIconRetriever
    {
        public SystemTheme IconTheme { get; set; }
        /// <summary>
        /// Light uses the light subfolder and any other theme uses the base folder; with Light, for
        /// example, ConnectedIconPath is /Assets/TrayIcons/light/connected.ico.
        /// </summary>
        private string TrayIconSubFolder => IconTheme == SystemTheme.Light ? "/Assets/TrayIcons/light/" : "/Assets/TrayIcons/";
        private string AppIconPrefix => "Icon_App";

        public string ConnectedIconPath => $"{TrayIconSubFolder}connected.ico";
        public string DisconnectedIconPath => $"{TrayIconSubFolder}disconnected.ico";
        public string ErrorIconPath => $"{TrayIconSubFolder}notification.ico";

        public string ConnectingIconPath1 => $"{TrayIconSubFolder}connecting-a.ico";
        public string ConnectingIconPath2 => $"{TrayIconSubFolder}connecting-b.ico";

        public ImageSource ApplicationIcon
        {
            get
            {
                // The resource name is Icon_App plus an underscore and AppInfo.Environment; if no
                // resource has that name, GetObject yields null and the conversion below throws.
                var icon = (Icon)Dravolia.Client.Windows.Properties.Resources.ResourceManager.GetObject($"{AppIconPrefix}_{AppInfo.Environment}");
                return IconToImageSource(icon);
            }
        }

        private ImageSource IconToImageSource(Icon icon)
        {
            
            // Each read of ApplicationIcon builds a new bitmap covering the icon's full width and
            // height.
            return Imaging.CreateBitmapSourceFromHIcon(
            icon.Handle,
            new Int32Rect(0, 0, icon.Width, icon.Height),
            BitmapSizeOptions.FromEmptyOptions());
        }
    }
}
