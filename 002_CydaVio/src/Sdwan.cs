/*
 * Declares fixed-size value types that match native structures only by byte size and alignment.
 * Each has a single private field and a StructLayout Size, so managed code reads no members and
 * handles them through pointers passed to native functions, such as the netdev_t pointer in
 * SdwanWrapper.Cleanup. The field type sets the alignment: long gives 8 bytes, int 4, short 2.
 * Changing a Size breaks agreement with the native layout.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct HINSTANCE__
{
	private int alignment;
}
/// <summary>
/// With Size 408 and a long field, the struct occupies 408 bytes and starts on an 8-byte boundary.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 408)]
[NativeCppClass]
[UnsafeValueType]
internal struct WSAData
{
	private long alignment;
}
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct _EXCEPTION_POINTERS
{
	private long alignment;
}
[StructLayout(LayoutKind.Sequential, Size = 32)]
[NativeCppClass]
internal struct app_context_t
{
	private long alignment;
}
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct NativeSlot
{
	private long alignment;
}
/// <summary>
/// Size 16 but a short field, so it occupies 16 bytes while needing only 2-byte alignment.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
[UnsafeValueType]
internal struct in6_addr
{
	private short alignment;
}
[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct in_addr
{
	private int alignment;
}
/// <summary>
/// SdwanWrapper.Cleanup receives a pointer to this type and only compares it with null before
/// passing it to native calls.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
public struct netdev_t
{
	private long alignment;
}
[StructLayout(LayoutKind.Sequential, Size = 40)]
[NativeCppClass]
internal struct sdwan_browser_extensions_t
{
	private long alignment;
}
[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct sdwan_ca_t
{
	private long alignment;
}
[StructLayout(LayoutKind.Sequential, Size = 280)]
[NativeCppClass]
internal struct sdwan_callbacks
{
	private long alignment;
}
[StructLayout(LayoutKind.Sequential, Size = 32)]
[NativeCppClass]
internal struct sdwan_config_t
{
	private long alignment;
}
[StructLayout(LayoutKind.Sequential, Size = 184)]
[NativeCppClass]
internal struct sdwan_device_info_t
{
	private long alignment;
}
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct sdwan_dlp_policy_meta_t
{
	private long alignment;
}
[StructLayout(LayoutKind.Sequential, Size = 32)]
[NativeCppClass]
internal struct sdwan_dlp_policy_rule_t
{
	private long alignment;
}
[StructLayout(LayoutKind.Sequential, Size = 48)]
[NativeCppClass]
internal struct sdwan_dlp_policy_t
{
	private long alignment;
}
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct sdwan_full_tunnel_t
{
	private long alignment;
}
[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct sdwan_gateway_t
{
	private long alignment;
}
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct sdwan_internet_security_t
{
	private long alignment;
}
[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct sdwan_network_config_t
{
	private long alignment;
}
[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct sdwan_network_t
{
	private long alignment;
}
[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct sdwan_remote_network_t
{
	private long alignment;
}
/// <summary>
/// Public like netdev_t; 32 bytes, 8-byte aligned.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 32)]
[NativeCppClass]
public struct sdwan_routing_t
{
	private long alignment;
}
[StructLayout(LayoutKind.Sequential, Size = 152)]
[NativeCppClass]
internal struct sdwan_sd_resource_t
{
	private long alignment;
}
[StructLayout(LayoutKind.Sequential, Size = 136)]
[NativeCppClass]
internal struct sdwan_sd_t
{
	private long alignment;
}
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct sdwan_session_t
{
	private long alignment;
}
[StructLayout(LayoutKind.Sequential, Size = 48)]
[NativeCppClass]
internal struct sdwan_user_t
{
	private long alignment;
}
/// <summary>
/// The int field gives only 4-byte alignment across 16 bytes of storage.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
[UnsafeValueType]
internal struct sockaddr_in
{
	private int alignment;
}
