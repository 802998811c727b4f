/*
 * Declares opaque structs that match native types by size, the exceptions raised when the module
 * fails to load, and the handler stack that runs registered cleanup at unload. Each struct fixes
 * only its total size around one long field, and code reaches its contents through native
 * pointers. HandleHolder is the 8-byte slot Module1 uses to keep a GCHandle to the current
 * load-error message. ModuleUninitializer is a single instance that subscribes itself to
 * DomainUnload and ProcessExit and calls each pushed handler under one lock.
 */
using System;
using System.Runtime.ConstrainedExecution;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using b;

/// <summary>
/// Size sets the whole layout, 168 bytes here, while the single long covers only the first 8. The
/// rest is reserved space, so pointers and copies have the full native size.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 168)]
[NativeCppClass]
internal struct DLPEvent_Body
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct _EXCEPTION_POINTERS
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 32)]
[NativeCppClass]
internal struct analytics_backend_config_t
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 32)]
[NativeCppClass]
internal struct analytics_client_device_t
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct analytics_connector_network_t
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 40)]
[NativeCppClass]
internal struct analytics_connector_resource_t
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct analytics_dlp_event_subject_t
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct analytics_dlp_policy_t
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 288)]
[NativeCppClass]
internal struct analytics_event_t
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct analytics_location_t
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 40)]
[NativeCppClass]
internal struct analytics_platform_config_t
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct browser_extension_info_t
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct HandleHolder
{
    /// <summary>
    /// Holds the IntPtr of a GCHandle as a raw 64-bit value; FreeMessageHandle sets it to 0.
    /// </summary>
    private long handle;
}

namespace b
{
    [Serializable]
    internal class ModuleLoadException : Exception
    {
        /// <summary>
        /// Fixed message for a failure that happens while cleaning up after an earlier load
        /// failure.
        /// </summary>
        public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

        protected ModuleLoadException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

        public ModuleLoadException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public ModuleLoadException(string message) : base(message)
        {
        }
    }

    [Serializable]
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        /// <summary>
        /// Placeholders: {0} is the type, {1} the message, {2} the primary (inner) exception text
        /// and {3} the nested exception text.
        /// </summary>
        private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

        private Exception m_nestedException;

        protected ModuleLoadExceptionHandlerException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
            // Reads the key that GetObjectData writes; the two key strings must stay identical for
            // a round trip to work.
            NestedException = (Exception)info.GetValue("NestedException", typeof(Exception));
            GC.KeepAlive(this);
        }

        public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException) : base(message, innerException)
        {
            NestedException = nestedException;
        }

        public Exception NestedException
        {
            get
            {
                return m_nestedException;
            }
            set
            {
                m_nestedException = value;
            }
        }

        public override string ToString()
        {
            // A null inner exception, null nested exception or null message formats as an empty
            // string instead of failing.
            string primaryText = ((InnerException != null) ? InnerException.ToString() : string.Empty);
            string nestedText = ((NestedException != null) ? NestedException.ToString() : string.Empty);
            return string.Format(formatString, GetType(), (Message != null) ? Message : string.Empty, primaryText, nestedText);
        }

        [SecurityCritical]
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("NestedException", NestedException, typeof(Exception));
            GC.KeepAlive(this);
        }
    }

    /// <summary>
    /// Enumeration runs handlers last-in first-out: if A is pushed before B, B runs first.
    /// </summary>
    internal class ModuleUninitializer : System.Collections.Stack
    {
        private static readonly object @lock = new object();

        internal static readonly ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();

        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            bool acquired = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                // Entering with the ref flag sets acquired only once the lock is taken, so finally
                // exits only a lock that is held.
                Monitor.Enter(@lock, ref acquired);
                // Prepares the handler in advance so that it can run inside the constrained region
                // at unload.
                RuntimeHelpers.PrepareDelegate(handler);
                this.Push(handler);
            }
            finally
            {
                if (acquired)
                {
                    Monitor.Exit(@lock);
                }
            }
        }

        [SecurityCritical]
        static ModuleUninitializer()
        {
        }

        [SecuritySafeCritical]
        private ModuleUninitializer()
        {
            // Subscribes to both events, so a handler may be called by each of them; DomainUnload
            // guards itself against the second call.
            EventHandler unloadHandler = SingletonDomainUnload;
            AppDomain.CurrentDomain.DomainUnload += unloadHandler;
            AppDomain.CurrentDomain.ProcessExit += unloadHandler;
        }

        [PrePrepareMethod]
        [SecurityCritical]
        private void SingletonDomainUnload(object source, EventArgs arguments)
        {
            bool acquired = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(@lock, ref acquired);
                // Holds the lock for the whole walk, so AddHandler cannot push while handlers run.
                // A handler that throws ends the walk, and the remaining handlers do not run.
                System.Collections.IEnumerator enumerator = GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        ((EventHandler)enumerator.Current)(source, arguments);
                    }
                }
                finally
                {
                    (enumerator as IDisposable)?.Dispose();
                }
            }
            finally
            {
                if (acquired)
                {
                    Monitor.Exit(@lock);
                }
            }
        }
    }
}
