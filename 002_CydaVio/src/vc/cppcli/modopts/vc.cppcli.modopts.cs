/*
 * Declares an empty internal class, ThisPointer, in its own namespace.
 */
namespace vc.cppcli.modopts
{
    internal class ThisPointer { }
}
