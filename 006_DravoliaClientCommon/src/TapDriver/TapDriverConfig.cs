/*
 * Constants naming the TAP driver: its id and its display name.
 */
namespace Dravolia.Client.Common.TapDriver
{
    public class TapDriverConfig
    {
        public const string DravoliaTapDriverId = "tapdravolia";
        public const string DravoliaTapDriverName = "TAP-Windows-Dravolia";
    }
}
