/*
 * A route given as an address and a mask stored as unsigned integers; two routes are equal when
 * both values match, so routes can be used as set or dictionary keys.
 */
namespace Dravolia.Client.Common.Data.SD
{
    public class Route
    {
        public uint Address
        {
            get;
            set;
        }

        public uint Mask
        {
            get;
            set;
        }

        public override bool Equals(object obj)
        {
            var otherRoute = obj as Route;
            return otherRoute != null
                && Address == otherRoute.Address
                && Mask == otherRoute.Mask;
        }

        /// <summary>
        /// Starts from a fixed seed and folds in Address, then Mask, with a fixed multiplier, so
        /// equal routes always give equal hash codes.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = -669735564;
            hashCode = hashCode * -1521134295 + Address.GetHashCode();
            hashCode = hashCode * -1521134295 + Mask.GetHashCode();
            return hashCode;
        }
    }
}
