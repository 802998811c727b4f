namespace Dravolia.Client.Common.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Cuts text longer than maxLength to maxLength characters and marks the cut with "...".
        /// </summary>
        public static string Truncate(this string value, int maxLength)
        {
            if (string.IsNullOrEmpty(value) || value.Length <= maxLength)
            {
                return value;
            }

            return value.Substring(0, maxLength) + "...";
        }
    }
}
