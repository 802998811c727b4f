/*
 * Probes a service channel by calling State and reports false on any exception, so a dead or
 * faulted pipe reads as not alive.
 */
using System;
using Dravolia.Client.Common.PipeService.Contracts;

namespace Dravolia.Client.Windows.Connection.Service
{
    public static  class ConnectionServiceExtensions
    {
        public static bool IsAlive(this IConnectionService channel)
        {
            try
            {
                channel.State();
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
    }
}
