/*
 * Carries the new update action and whether automatic updates are allowed; UpdateService passes
 * the server flag combined with the local optional-update setting.
 */
using System;
using Dravolia.Client.Windows.Update.Models;

namespace Dravolia.Client.Windows.Update
{
    public class UpdateActionEventArgs : EventArgs
    {
        public UpdateAction UpdateAction { get; set; }

        public bool AllowAutomaticUpdates { get; }

        public UpdateActionEventArgs(UpdateAction updateAction, bool isAutoUpdateEnabled)
        {
            UpdateAction = updateAction;
            AllowAutomaticUpdates = isAutoUpdateEnabled;
        }
    }
}
