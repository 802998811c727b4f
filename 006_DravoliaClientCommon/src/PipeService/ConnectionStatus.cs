/*
 * Connection states the pipe service reports through OnStateChanged and State.
 */
namespace Dravolia.Client.Common.PipeService
{
	public enum ConnectionStatus
	{
		Idle,
		Authenticating,
		Connected,
		Error
    }
}
