using System;

namespace Dravolia.Client.Common.Extensions
{
    public static class EnumExtensions
    {
        /// <summary>
        /// True when every bit of flags is set in value.
        /// </summary>
        public static bool HasFlags<T>(this T value, T flags) where T : Enum
        {
            return value.HasFlag(flags);
        }
    }
}
