/*
 * A serializable, observable holder for update preferences: the chosen update action, whether
 * automatic updates are allowed, and whether the last update failed.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Dravolia.Client.Windows.Update.Models;

namespace Dravolia.Client.Windows.Settings
{
    [System.Serializable]
    public class UpdateSettingsGroup : INotifyPropertyChanged
    {
        private UpdateAction updateAction;
        private bool autoUpdatesAllowed;
        private bool lastUpdateFailed;
        public event PropertyChangedEventHandler PropertyChanged;

        public UpdateAction UpdateAction
        {
            get => updateAction;
            set
            {
                updateAction = value; 
                OnPropertyChanged();
            }
        }
        public bool AutoUpdatesAllowed
        {
            get => autoUpdatesAllowed;
            set
            {
                autoUpdatesAllowed = value;
                OnPropertyChanged();
            }
        }
        public bool LastUpdateFailed
        {
            get => lastUpdateFailed;
            set
            {
                lastUpdateFailed = value; 
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Goes through the setters, so one reset raises three PropertyChanged notifications in
        /// declaration order.
        /// </summary>
        public void Reset()
        {
            UpdateAction = UpdateAction.None;
            AutoUpdatesAllowed = false;
            LastUpdateFailed = false;
        }

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so each setter raises
        /// PropertyChanged under its own name, even when the new value equals the old one.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
