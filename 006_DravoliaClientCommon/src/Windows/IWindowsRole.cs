/*
 * Reports asynchronously whether the current user is an administrator.
 */
using System.Threading.Tasks;

namespace Dravolia.Client.Common.Windows
{
    public interface IWindowsRole
    {
        Task<bool> IsCurrentUserAdmin();
    }
}
