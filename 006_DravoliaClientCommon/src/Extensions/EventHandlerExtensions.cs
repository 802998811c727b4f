using System;
using System.Threading.Tasks;

namespace Dravolia.Client.Common.Extensions
{
    public static class EventHandlerExtensions
    {
        /// <summary>
        /// Raises the event on a pool thread, so the raiser does not wait for the handlers.
        /// </summary>
        public static Task InvokeAsync<T>(this EventHandler<T> handler, object sender, T args)
        {
            return Task.Run(() => handler(sender, args));
        }
    }
}
