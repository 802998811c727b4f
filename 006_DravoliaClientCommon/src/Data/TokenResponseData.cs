/*
 * A token reply counts as Accepted only with a non-empty Response and an empty Error, so Response
 * "x" with Error "e" is rejected.
 */
namespace Dravolia.Client.Common.Data
{
    public class TokenResponseData
    {

        public string Response { get; set; }
        public string Error { get; set; }

        public bool Accepted => !string.IsNullOrEmpty(Response) && string.IsNullOrEmpty(Error);
    }
}
