/*
 * Implements IUpdateService as a no-op: it never reports an update, its check completes at once
 * without a request, and UpdateActionChanged is never raised.
 */
using System;
using System.Threading.Tasks;
using Dravolia.Client.Windows.Update.Models;

namespace Dravolia.Client.Windows.Update
{
    public class DummyUpdateService : IUpdateService
    {
        public bool UpdatesAvailable => false;
        public UpdateAction UpdateAction => UpdateAction.None;

        public event EventHandler<UpdateActionEventArgs> UpdateActionChanged;

        public Task CheckUpdatesAsync(string version = "")
        {
            return Task.CompletedTask;
        }
    }
}
