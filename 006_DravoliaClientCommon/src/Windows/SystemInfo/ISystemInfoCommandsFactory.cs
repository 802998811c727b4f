/*
 * Supplies the set of system information commands, each with a title and command text.
 */
using System.Collections.Generic;
using Dravolia.Client.Common.Windows.SystemInfo.Commands;

namespace Dravolia.Client.Common.Windows.SystemInfo
{
    public interface ISystemInfoCommandsFactory
    {
        IEnumerable<ISystemInfoCommand> GetCommands();
    }
}
