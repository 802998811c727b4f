using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CydaVio;

/// <summary>
/// Size = 8 matches one 64-bit native value; the private field is never read from managed code.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct ICLRRuntimeHost
{
    private long _value;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct ICorRuntimeHost
{
    private long _value;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct IUnknown
{
    private long _value;
}

/// <summary>
/// Size = 16 fixes the native GUID layout; the single int field only gives the struct a body, so
/// the size attribute, not the field, sets the layout.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
[UnsafeValueType]
[NativeCppClass]
internal struct _GUID
{
    private int _value;
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
[UnsafeValueType]
internal struct __s_GUID
{
    private int _value;
}
