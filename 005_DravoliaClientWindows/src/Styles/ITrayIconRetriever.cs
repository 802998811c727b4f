/*
 * Supplies tray icon file paths per connection state, including two connecting paths, plus the
 * application icon, for the theme chosen through the settable IconTheme.
 */
using System.Windows.Media;
using Dravolia.Client.Windows.Services;

namespace Dravolia.Client.Windows.Styles
{
    public interface ITrayIconRetriever
    {
        /// <summary>
        /// Theme to get the icon files for.
        /// </summary>
        SystemTheme IconTheme { get; set; }

        string ConnectedIconPath { get; }
        string DisconnectedIconPath { get; }
        string ErrorIconPath { get; }
        string ConnectingIconPath1 { get; }
        string ConnectingIconPath2 { get; }
        ImageSource ApplicationIcon { get; }
    }
}
