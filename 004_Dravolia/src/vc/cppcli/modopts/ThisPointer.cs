/*
 * Declares an empty internal class that has no members or logic.
 */
namespace vc.cppcli.modopts
{
    internal class ThisPointer
    {
    }
}
