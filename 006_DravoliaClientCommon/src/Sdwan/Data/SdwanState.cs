/*
 * Lifecycle states passed to StateChangeDelegate, numbered explicitly from zero.
 */
namespace Dravolia.Client.Common.Sdwan.Data;

public enum SdwanState
{
    Uninitialized = 0,
    Offline = 1,
    Authenticating = 2,
    Online = 3,
    Error = 4
}
