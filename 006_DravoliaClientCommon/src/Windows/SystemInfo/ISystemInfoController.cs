/*
 * Single asynchronous operation for logging system information.
 */
using System.Threading.Tasks;

namespace Dravolia.Client.Common.Windows.SystemInfo
{
    public interface ISystemInfoController
    {
        Task LogInfoAsync();
    }
}
