/*
 * Returns an awaitable that moves the caller onto the thread pool. alwaysYield forces the move
 * even when the caller is already on a pool thread.
 */
namespace Dravolia.Client.Common.Threading
{
    public static class ContextEx
    {
        public static SwitchToThreadPool SwitchToThreadPool(bool alwaysYield = false)
        {
            return new SwitchToThreadPool(alwaysYield);
        }
    }
}
