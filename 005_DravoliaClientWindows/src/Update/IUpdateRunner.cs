/*
 * Declares one asynchronous method that starts an update and returns a Task.
 */
using System.Threading.Tasks;

namespace Dravolia.Client.Windows.Update
{
    public interface IUpdateRunner
    {
        Task StartUpdate();
    }
}
