using Newtonsoft.Json;

namespace Dravolia.Client.Common.Extensions
{
    public static class JsonExtensions
    {
        public static string ToJson(this object value)
        {
            // Uses Json.NET defaults; a null value gives the text "null".
            return JsonConvert.SerializeObject(value);
        }

        /// <summary>
        /// Null or empty text gives default(T).
        /// </summary>
        public static T FromJson<T>(this string json)
        {
            return string.IsNullOrEmpty(json) ? default : JsonConvert.DeserializeObject<T>(json);
        }
    }
}
