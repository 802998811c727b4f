using System;
using Dravolia.Client.Common.Data.Sdwan;

namespace Dravolia.Client.Shared;

/// <summary>
/// Managed SDWAN values in the engine's native form; the enums share their numbers.
/// </summary>
internal static class SdwanConversionExtensions
{
	public static sdwan_logout_type_t ToSdwanLogoutTypeValue(this SdwanLogoutType logoutType) => (sdwan_logout_type_t)logoutType;

	public static sdwan_option_t ToNativeSdwanOption(this SdwanOption option) => (sdwan_option_t)option;

	public static long ToNativeSdwanOptionValue(this SdwanOption option, object value) => Convert.ToInt64(value);
}
