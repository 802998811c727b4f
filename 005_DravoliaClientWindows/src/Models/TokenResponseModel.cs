/*
 * A token response model mapped to the JSON names access_token, refresh_token and error.
 */
using Newtonsoft.Json;

namespace Dravolia.Client.Windows.Models
{
    public class TokenResponseModel
    {
        [JsonProperty("access_token")] public string AccessToken { get; set; }

        [JsonProperty("refresh_token")] public string RefreshToken { get; set; }

        [JsonProperty("error")] public string Error { get; set; }

        private class TokenResponseDataWrapper
        {
            [JsonProperty("data")] public TokenResponseModel Data { get; set; }
        }

        /// <summary>
        /// Writes {"data":{...}} on one line and leaves out null fields. For example, an access
        /// token "a" alone gives {"data":{"access_token":"a"}}.
        /// </summary>
        public string ToJsonString()
        {
            var tokenResponseDataWrapper = new TokenResponseDataWrapper {Data = this};
            return JsonConvert.SerializeObject(tokenResponseDataWrapper, Formatting.None,
                new JsonSerializerSettings {NullValueHandling = NullValueHandling.Ignore});
        }
    }
}
