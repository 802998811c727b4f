/*
 * Supplies the fixed set of nine diagnostic shell commands that make up the system-info report, in
 * the order they are run.
 */
using System.Collections.Generic;
using Dravolia.Client.Common.Windows.SystemInfo.Commands;

namespace Dravolia.Client.Common.Windows.SystemInfo
{
    public class SystemInfoCommandsFactory : ISystemInfoCommandsFactory
    {
        /// <summary>
        /// Each is yielded lazily with its own text as title; the pipes and type built-in work
        /// because Shell runs them through cmd.
        /// </summary>
        public IEnumerable<ISystemInfoCommand> GetCommands()
        {
            yield return new SystemInfoBaseCommand("systeminfo");
            yield return new SystemInfoBaseCommand("ipconfig /all");
            yield return new SystemInfoBaseCommand("netstat -rn");
            yield return new SystemInfoBaseCommand("netsh http show iplisten");
            yield return new SystemInfoBaseCommand(@"type C:\Windows\System32\drivers\etc\hosts");
            yield return new SystemInfoBaseCommand(@"wmic nic get | more");
            yield return new SystemInfoBaseCommand("tasklist");
            yield return new SystemInfoBaseCommand("wmic startup get | more");
            yield return new SystemInfoBaseCommand("sc query");
        }
    }
}
