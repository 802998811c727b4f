/*
 * Exception raised when a module fails to load, with message, inner-exception and serialization
 * constructors; the Nested constant holds text for a later secondary failure.
 */
using System;
using System.Runtime.Serialization;

namespace CrtImplementationDetails;

[Serializable]
internal class ModuleLoadException : Exception
{
	public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

	protected ModuleLoadException(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}

	public ModuleLoadException(string message, Exception innerException)
		: base(message, innerException)
	{
	}

	public ModuleLoadException(string message)
		: base(message)
	{
	}
}
