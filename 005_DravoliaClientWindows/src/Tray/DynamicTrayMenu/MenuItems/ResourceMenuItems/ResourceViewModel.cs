/*
 * View model behind a single resource's menu item, built from a Resource record. It holds name,
 * type, address and open URL as notifying properties and derives a shortened display name. It
 * offers three cached commands: copy the address to the clipboard, open the resource's URL in the
 * browser, and open its admin console URL. URLs open through the UrlLauncher taken from the
 * container on each click.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using Dravolia.Client.Common.Data.SD;
using Dravolia.Client.Common.Extensions;
using Dravolia.Client.Common.Infrastructure.Logs;
using Dravolia.Client.Common.Infrastructure.UriLauncher;

namespace Dravolia.Client.Windows.Tray.DynamicTrayMenu.MenuItems.ResourceMenuItems
{
    public class ResourceViewModel : ViewModelBase
    {
        private string name;
        private string address;
        private string type;
        private string openUrl;
        /// <summary>
        /// The admin URL has no public property; only the admin-console command reads it.
        /// </summary>
        private string adminUrl;

        private ICommand copyAddressCommand;
        private ICommand openInBrowserCommand;
        private ICommand openInAdminConsoleCommand;

        public ResourceViewModel(Resource resource)
        {
            Name = resource.Name;
            Type = resource.Type;
            Address = resource.Address;
            OpenUrl = resource.OpenUrl;

            adminUrl = resource.AdminUrl;
        }

        public string Name
        {
            get { return name; }
            set
            {
                // ViewModelBase.Set assigns the value and raises PropertyChanged only when it
                // differs. The DisplayName notice below is raised on every assignment because
                // DisplayName is derived from Name.
                Set(ref name, value);
                RaisePropertyChanged(nameof(DisplayName));
            }
        }

        /// <summary>
        /// Uses Name when it has any non-whitespace text, and otherwise falls back to Address. For
        /// example, a Name of three spaces shows the address instead. Either value passes through
        /// Truncate with 25.
        /// </summary>
        public string DisplayName => !string.IsNullOrWhiteSpace(Name) ? Name.Truncate(25) : Address.Truncate(25);

        public string Address
        {
            get { return address; }
            set { Set(ref address, value); }
        }

        public string Type
        {
            get { return type; }
            set { Set(ref type, value); }
        }

        public string OpenUrl
        {
            get { return openUrl; }
            set { Set(ref openUrl, value); }
        }

        public ICommand CopyAddressCommand
        {
            get
            {
                return copyAddressCommand ?? (
                    copyAddressCommand = new RelayCommand(() =>
                    {
                        Log.Debug("User clicks copy resource address");

                        // A null, empty or whitespace address leaves the clipboard untouched.
                        if (!string.IsNullOrWhiteSpace(Address))
                        {
                            try
                            {
                                Clipboard.SetText(Address);
                            }
                            catch (ExternalException ex)
                            {
                                Log.Error(ex, $"Dravolia can't access clipboard. This typically occurs when the Clipboard is being used by another process.");
                            }
                        }
                    }));
            }
        }

        public ICommand OpenInBrowserCommand
        {
            get
            {
                return openInBrowserCommand ?? (
                    openInBrowserCommand = new RelayCommand(() =>
                    {
                        Log.Debug("User clicks open resource in browser");

                        var urlLauncher = SimpleIoc.Default.GetInstance<UrlLauncher>();
                        // Reads the backing field, which holds the same value as OpenUrl, and
                        // passes no source labels, unlike the admin-console command.
                        urlLauncher.OpenInBrowser(openUrl);
                    }));
            }
        }

        public ICommand OpenInAdminConsoleCommand
        {
            get
            {
                return openInAdminConsoleCommand ?? (
                    openInAdminConsoleCommand = new RelayCommand(() =>
                    {
                        Log.Debug("User clicks open resource in admin console");

                        var urlLauncher = SimpleIoc.Default.GetInstance<UrlLauncher>();
                        // The admin URL is passed with the labels resource-menu and admin-console.
                        urlLauncher.OpenInBrowser(adminUrl, "resource-menu", "admin-console");
                    }));
            }
        }
    }
}
