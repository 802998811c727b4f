/*
 * Declares one asynchronous method that updates the connection, returning a Task.
 */
using System.Threading.Tasks;

namespace Dravolia.Client.Windows.Tray.Helpers
{
    public interface ITrayConnectionRunner
    {
        Task UpdateConnectionAsync();
    }
}
