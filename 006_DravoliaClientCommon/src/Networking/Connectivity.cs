/*
 * Answers whether the machine can reach the internet by asking one shared NetworkListManager COM
 * object, and logs each answer at debug level.
 */
using NETWORKLIST;
using System;
using System.Threading.Tasks;
using Dravolia.Client.Common.Infrastructure.Logs;

namespace Dravolia.Client.Common.Networking
{
    public static class Connectivity
    {
        static NetworkListManagerClass networkListManager = new();

        public static bool IsConnectedToInternet()
        {
            bool result = networkListManager.IsConnectedToInternet;
            Log.Debug($"{nameof(Connectivity)} IsConnectedToInternet = {result}");
            return result;
        }

        /// <summary>
        /// Polls every `seconds` seconds and blocks the calling thread between polls. It returns
        /// only once internet is reported, so while there is no connection it never returns.
        /// </summary>
        public static void WaitForConnection(double seconds = 1)
        {
            while (!IsConnectedToInternet())
            {
                Task.Delay(TimeSpan.FromSeconds(seconds)).Wait();
            }
        }
    }
}
