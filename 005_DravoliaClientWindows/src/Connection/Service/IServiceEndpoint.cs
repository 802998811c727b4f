/*
 * Declares one method that returns an endpoint URI as a string.
 */
namespace Dravolia.Client.Windows.Connection.Service
{
	public interface IServiceEndpoint
	{
		string GetEndpointUri();
	}
}
