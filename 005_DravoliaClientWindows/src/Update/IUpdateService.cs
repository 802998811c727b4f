/*
 * Checks for updates asynchronously, optionally for a given version string, and exposes
 * availability and the required UpdateAction with a change event.
 */
using System;
using System.Threading.Tasks;
using Dravolia.Client.Windows.Update.Models;

namespace Dravolia.Client.Windows.Update
{
    public interface IUpdateService
    {
        bool UpdatesAvailable { get; }
        UpdateAction UpdateAction { get; }

        event EventHandler<UpdateActionEventArgs> UpdateActionChanged;

        Task CheckUpdatesAsync(string version = "");
    }
}
