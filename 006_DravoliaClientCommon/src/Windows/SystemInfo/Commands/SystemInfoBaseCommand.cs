/*
 * A system-info command made of a display title and the command line to run.
 */
namespace Dravolia.Client.Common.Windows.SystemInfo.Commands
{
    public class SystemInfoBaseCommand : ISystemInfoCommand
    {
        /// <summary>
        /// With only one argument, the command line doubles as its title.
        /// </summary>
        public SystemInfoBaseCommand(string command) : this(command, command)
        {
        }

        public SystemInfoBaseCommand(string title, string command)
        {
            Title = title;
            Command = command;
        }

        public string Title { get; private set; }
        public string Command { get; private set; }
    }
}
