/*
 * Declares exception types for a native module that fails to load, a process-wide registry of
 * cleanup handlers, and fixed-size opaque value types that stand in for native structures.
 * ModuleLoadExceptionHandlerException extends ModuleLoadException with a second, nested exception
 * that it both serializes and prints after the primary one. ModuleUninitializer is a Stack whose
 * static constructor creates a lock and then one instance. That instance hooks the current
 * AppDomain's DomainUnload and ProcessExit events, and when either fires it runs every handler
 * pushed through AddHandler while holding the same lock.
 */
using System;
using System.Runtime.Serialization;
using System.Threading;
using System.Security;
using System.Collections;
using System.Runtime.ConstrainedExecution;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CrtImplementationDetails
{
    [Serializable]
    internal class ModuleLoadException : Exception
    {
        public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";
        /// <summary>
        /// Deserialization constructor; the base restores the message and inner exception from
        /// info.
        /// </summary>
        protected ModuleLoadException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
        public ModuleLoadException(string message, Exception innerException) : base(message, innerException)
        {
        }
        public ModuleLoadException(string message) : base(message)
        {
        }
    }
}

namespace CrtImplementationDetails
{
    [Serializable]
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Reads back the value GetObjectData stores under the same key, so the two key strings
            // must stay identical or GetValue throws because it finds no entry.
            NestedException = (Exception)info.GetValue("NestedException", typeof(Exception));
            GC.KeepAlive(this);
        }

        public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException) : base(message, innerException)
        {
            NestedException = nestedException;
        }

        public Exception NestedException { get; set; }

        /// <summary>
        /// Swaps each null part for an empty string before formatting, so every section and its
        /// markers always appear, empty when that part is missing.
        /// </summary>
        public override string ToString()
        {
            string message;
            if (Message != null)
            {
                message = Message;
            }
            else
            {
                message = string.Empty;
            }
            string primaryText;
            if (InnerException != null)
            {
                primaryText = InnerException.ToString();
            }
            else
            {
                primaryText = string.Empty;
            }
            string nestedText;
            if (NestedException != null)
            {
                nestedText = NestedException.ToString();
            }
            else
            {
                nestedText = string.Empty;
            }
            // Fills formatString in order: {0} the runtime type, {1} the message, {2} the inner
            // exception printed as the primary one, {3} the nested exception; with message "x" and
            // no inner exception, the primary section is blank between its markers.
            string result = string.Format(formatString, GetType(), message, primaryText, nestedText);
            GC.KeepAlive(this);
            return result;
        }

        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base stores the message, inner exception and other standard fields first; the
            // nested exception is then added under its own key.
            base.GetObjectData(info, context);

            info.AddValue("NestedException", NestedException, typeof(Exception));
            GC.KeepAlive(this);
        }

        private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";
    }
}

namespace CrtImplementationDetails
{
    /// <summary>
    /// Holds EventHandler entries in a Stack, so enumeration yields the most recently added handler
    /// first and cleanup runs in reverse order of registration.
    /// </summary>
    internal class ModuleUninitializer : Stack
    {
        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            // lockTaken turns true only once Monitor.Enter holds the lock, so the finally block
            // releases it only when it was actually acquired.
            var lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(@lock, ref lockTaken);
                // Prepares the handler ahead of time so it can run inside the constrained region
                // used at unload.
                RuntimeHelpers.PrepareDelegate(handler);
                Push(handler);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(@lock);
                }
            }
        }

        [SecurityCritical]
        static ModuleUninitializer()
        {
            // The lock is created before the instance so it exists by the time any handler is
            // added or the unload callback runs.
            @lock = new object();
            _ModuleUninitializer = new ModuleUninitializer();
        }

        [SecuritySafeCritical]
        private ModuleUninitializer()
        {
            // The same delegate is attached to both events and the stack is never emptied, so the
            // handlers run once for each event that fires.
            EventHandler eventHandler = new EventHandler(SingletonDomainUnload);
            AppDomain currentDomain = AppDomain.CurrentDomain;
            currentDomain.DomainUnload += eventHandler;
            currentDomain.ProcessExit += eventHandler;
        }

        [PrePrepareMethod]
        [SecurityCritical]
        private void SingletonDomainUnload(object source, EventArgs arguments)
        {
            var lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(@lock, ref lockTaken);
                // Monitor is re-entrant, so a handler calling AddHandler on this thread would push
                // during the loop and make the Stack enumerator throw; a handler that throws also
                // ends the loop, skipping the rest, while finally still releases the lock.
                foreach (EventHandler handler in this)
                {
                    handler.Invoke(source, arguments);
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(@lock);
                }
            }
        }

        private static object @lock;

        /// <summary>
        /// The single instance, created by the static constructor; handlers are added through it.
        /// </summary>
        internal static ModuleUninitializer _ModuleUninitializer;
    }
}

/// <summary>
/// These structs declare no fields and only an explicit Size, so each value occupies that many
/// bytes and can be held or passed by address without managed code seeing any members.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=8)]
internal struct ICLRRuntimeHost
{
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=8)]
internal struct ICorRuntimeHost
{
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=8)]
internal struct IUnknown
{
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=16)]
internal struct _EXCEPTION_POINTERS
{
}

/// <summary>
/// UnsafeValueType marks the struct as holding a buffer that may overflow, which turns on
/// buffer-overrun checks where it is used.
/// </summary>
[UnsafeValueType]
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=16)]
internal struct _GUID
{
}

[UnsafeValueType]
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=16)]
internal struct __s_GUID
{
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=8)]
internal struct _iobuf
{
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=40)]
internal struct broker_browser_extension_info_t
{
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=32)]
internal struct broker_connector_resource_t
{
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=112)]
internal struct broker_dlp_event_t
{
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=24)]
internal struct broker_dlp_event_user_t
{
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=16)]
internal struct broker_dlp_policy_t
{
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=24)]
internal struct broker_reading_loop_callbacks
{
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=16)]
internal struct broker_update_callbacks_t
{
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=8)]
internal struct OpaqueNativeStruct
{
}

namespace CrtImplementationDetails
{
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size=8)]
    internal struct LanguageSupport
    {
    }
}
