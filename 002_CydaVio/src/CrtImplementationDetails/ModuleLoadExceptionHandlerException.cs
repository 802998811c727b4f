/*
 * Extends the module-load exception with a second, nested exception kept beside InnerException, so
 * a primary failure and a later one travel together. ToString prints the type and message, then
 * delimited primary and nested sections, and serialization round-trips the nested exception under
 * one fixed key.
 */
using System;
using System.Runtime.Serialization;
using System.Security;

namespace CrtImplementationDetails;

[Serializable]
internal class ModuleLoadExceptionHandlerException : ModuleLoadException
{
	private Exception nested;

	private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

	public Exception NestedException
	{
		get
		{
			return nested;
		}
		set
		{
			nested = value;
		}
	}

	protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
		// Must read the same "NestedException" key that GetObjectData writes, or GetValue throws
		// because the entry is missing.
		NestedException = (Exception)info.GetValue("NestedException", typeof(Exception));
		GC.KeepAlive(this);
	}

	public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException)
		: base(message, innerException)
	{
		NestedException = nestedException;
	}

	public override string ToString()
	{
		// A null inner or nested exception gives an empty section between the markers instead of
		// failing.
		string inner = (InnerException != null) ? InnerException.ToString() : string.Empty;
		string nestedText = (NestedException != null) ? NestedException.ToString() : string.Empty;
		string result = string.Format(formatString, GetType(), Message ?? string.Empty, inner ?? string.Empty, nestedText ?? string.Empty);
		GC.KeepAlive(this);
		return result;
	}

	[SecurityCritical]
	public override void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		base.GetObjectData(info, context);
		info.AddValue("NestedException", NestedException, typeof(Exception));
		GC.KeepAlive(this);
	}
}
