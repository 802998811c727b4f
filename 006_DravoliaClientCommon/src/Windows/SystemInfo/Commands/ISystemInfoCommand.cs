/*
 * A system information command: a display title and the command text.
 */
namespace Dravolia.Client.Common.Windows.SystemInfo.Commands
{
    public interface ISystemInfoCommand
    {
        string Title { get; }
        string Command { get; }
    }
}
