/*
 * Declares the native analytics entry points and the conversions that feed them, and keeps the
 * module's load and unload bookkeeping. InitializeLanguageSupport raises initializationCount and
 * stores a progress message in a GCHandle-backed HandleHolder. On failure it gives the count back
 * through CleanupAfterFailure, then throws ModuleLoadException with that message.
 * RegisterUnloadEvents hands DomainUnload to ModuleUninitializer; DomainUnload runs the app exit
 * callbacks and, for the last live initialization, the final teardown. A reference-counted
 * app-domain object gates the creation of the two exit lists, whose start pointers are stored
 * encoded.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using b;
using Dravolia.Client.Common.Data.BrowserExtension;
using Dravolia.Client.Common.Data.SD;
using Dravolia.Client.Shared;

internal partial class Module1
{
    /// <summary>
    /// FixedAddressValueType keeps each of these statics at one address for its whole lifetime, so
    /// native code holding their addresses stays valid. domainUnloadStarted moves from 0 to 1 once
    /// per unload, through Interlocked.Exchange in DomainUnload.
    /// </summary>
    [FixedAddressValueType]
    internal static int domainUnloadStarted;

    [FixedAddressValueType]
    internal static Progress nativeInitProgress;

    [FixedAddressValueType]
    internal static Progress vtableInitProgress;

    [FixedAddressValueType]
    internal static int appDomainInitialized;

    [FixedAddressValueType]
    internal static bool moduleInitialized;

    [FixedAddressValueType]
    internal static Progress processInitProgress;

    [FixedAddressValueType]
    internal static Progress appDomainInitProgress;

    [FixedAddressValueType]
    internal static int appDomainReferenceCount;

    [FixedAddressValueType]
    internal static unsafe void* appDomainHandle;

    /// <summary>
    /// Exit-list bounds: begin and end start out equal, which means an empty list, and the size
    /// counts slots, not bytes.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitend_app_domain;

    [FixedAddressValueType]
    internal static ulong __exit_list_size_app_domain;

    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitbegin_app_domain;

    [DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* DecodePointer(void* _Ptr);

    [DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SuppressUnmanagedCodeSecurity]
    [SecurityCritical]
    public static extern unsafe void* EncodePointer(void* _Ptr);

    /// <summary>
    /// Native analytics functions bound as unmanaged methods with no marshalling. Callers pass raw
    /// pointers and pass strings as sbyte* UTF-8 buffers, as AnalyticsWrapper does.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void analytics_set_url(analytics_t* p0, sbyte* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void analytics_free(analytics_t* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe analytics_t* analytics_new(analytics_platform_config_t* p0, analytics_backend_config_t* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void analytics_dlp_policies_free(analytics_dlp_policies_t* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void analytics_set_auth_token(analytics_t* p0, sbyte* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void analytics_event(analytics_t* p0, analytics_event_t* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void analytics_dlp_policies_push_back(analytics_dlp_policies_t* p0, analytics_dlp_policy_t p1);

    /// <summary>
    /// Creates an empty native policy list, which ToNativeDlpPolicies fills through
    /// analytics_dlp_policies_push_back.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe analytics_dlp_policies_t* analytics_dlp_policies_new();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* _getFiberPtrId();

    [DllImport("<Unknown>", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void _cexit();

    [DllImport("<Unknown>", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void Sleep(uint p0);

    [DllImport("<Unknown>", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void abort();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void __security_init_cookie();

    [DllImport("<Unknown>", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

    /// <summary>
    /// Maps each of the six BrokerDlpAction values one to one onto its native counterpart. Any
    /// other value, such as (BrokerDlpAction)99, throws InvalidEnumArgumentException naming the
    /// action parameter.
    /// </summary>
    internal static analytics_dlp_action_t ToNativeDlpAction(BrokerDlpAction action)
    {
        switch (action)
        {
            case BrokerDlpAction.NONE:
                return analytics_dlp_action_t.ANALYTICS_DLP_ACTION_NONE;
            case BrokerDlpAction.ALERT:
                return analytics_dlp_action_t.ANALYTICS_DLP_ACTION_ALERT;
            case BrokerDlpAction.WARN_AND_OVERRIDE:
                return analytics_dlp_action_t.ANALYTICS_DLP_ACTION_WARN_AND_OVERRIDE;
            case BrokerDlpAction.WARN_OVERRIDE_THIS_TAB:
                return analytics_dlp_action_t.ANALYTICS_DLP_ACTION_WARN_OVERRIDE_THIS_TAB;
            case BrokerDlpAction.WARN_AND_TIMEOUT:
                return analytics_dlp_action_t.ANALYTICS_DLP_ACTION_WARN_AND_TIMEOUT;
            case BrokerDlpAction.BLOCK:
                return analytics_dlp_action_t.ANALYTICS_DLP_ACTION_BLOCK;
            default:
                throw new InvalidEnumArgumentException("action", (int)action, typeof(BrokerDlpAction));
        }
    }

    /// <summary>
    /// Converts each policy in enumeration order and appends it to the list, passing the context
    /// through to ToNativeDlpPolicy for every element. An empty sequence returns the freshly
    /// created list with nothing pushed. The using declaration disposes the enumerator even if a
    /// conversion throws.
    /// </summary>
    internal unsafe static analytics_dlp_policies_t* ToNativeDlpPolicies(ConversionContext context, System.Collections.Generic.IEnumerable<DlpPolicy> policies)
    {
        analytics_dlp_policies_t* nativePolicies = analytics_dlp_policies_new();
        using System.Collections.Generic.IEnumerator<DlpPolicy> enumerator = policies.GetEnumerator();
        while (enumerator.MoveNext())
        {
            analytics_dlp_policy_t element = ToNativeDlpPolicy(context, enumerator.Current);
            analytics_dlp_policies_push_back(nativePolicies, element);
        }
        return nativePolicies;
    }

    /// <summary>
    /// Always throws and never returns: it wraps both the primary failure and the failure raised
    /// during cleanup, using the fixed Nested message.
    /// </summary>
    internal static void ThrowNestedModuleLoadException(Exception innerException, Exception nestedException)
    {
        throw new ModuleLoadExceptionHandlerException(ModuleLoadException.Nested, innerException, nestedException);
    }

    internal static void ThrowModuleLoadException(string errorMessage)
    {
        throw new ModuleLoadException(errorMessage);
    }

    internal static void ThrowModuleLoadException(string errorMessage, Exception innerException)
    {
        throw new ModuleLoadException(errorMessage, innerException);
    }

    /// <summary>
    /// Pushes the handler onto the shared ModuleUninitializer stack. It then runs on DomainUnload
    /// or ProcessExit, after any handler added later.
    /// </summary>
    internal static void RegisterModuleUninitializer(EventHandler handler)
    {
        ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    /// <summary>
    /// Returns false for DllMain reason values 0 and 1, and true for any other value.
    /// </summary>
    internal static bool __scrt_is_safe_for_managed_code()
    {
        switch (__scrt_native_dllmain_reason)
        {
            case 0u:
            case 1u:
                return false;
        }
        return true;
    }

    [SecuritySafeCritical]
    internal unsafe static int EmptyCallback(void* cookie)
    {
        GC.KeepAlive(int.MaxValue);
        return 0;
    }

    /// <summary>
    /// True when az() holds and n is false, or when ba() holds, u is false and native startup has
    /// not begun. ba() is evaluated only when the first branch is false.
    /// </summary>
    [SecuritySafeCritical]
    internal static bool NeedsNativeStartup()
    {
        if ((az() && !n) || (ba() && !u && __scrt_current_native_startup_state == __scrt_native_startup_state.__scrt_native_startup_not_started))
        {
            return true;
        }
        return false;
    }

    internal static bool GetInitializationFlag()
    {
        return l;
    }

    internal static void ResetAppDomainInitialized()
    {
        appDomainInitialized = 0;
    }

    internal static void ResetDomainUnloadStarted()
    {
        domainUnloadStarted = 0;
    }

    internal static void ResetModuleInitialized()
    {
        moduleInitialized = false;
    }

    internal static void ResetProcessInitProgress()
    {
        processInitProgress = Progress.Zero;
    }

    internal static void ResetNativeInitProgress()
    {
        nativeInitProgress = Progress.Zero;
    }

    internal static void ResetAppDomainInitProgress()
    {
        appDomainInitProgress = Progress.Zero;
    }

    internal static void ResetVtableInitProgress()
    {
        vtableInitProgress = Progress.Zero;
    }

    /// <summary>
    /// Each step stores its own message in the holder before it runs, so a failure inside that step
    /// leaves that message behind for GetErrorMessage.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static void InitializeDefaultDomain(LanguageSupport* support)
    {
        SetErrorMessage((HandleHolder*)support, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        bd();
    }

    [SecurityCritical]
    internal unsafe static void RegisterUnloadEvents(LanguageSupport* support)
    {
        SetErrorMessage((HandleHolder*)support, "The C++ module failed to load during registration for the unload events.\n");
        // ModuleUninitializer calls DomainUnload on both the DomainUnload and ProcessExit events;
        // DomainUnload's own exchange guard lets only the first call act.
        RegisterModuleUninitializer(DomainUnload);
    }

    [SecurityCritical]
    internal static void RunAppExitCallbacks()
    {
        _app_exit_callback();
    }

    /// <summary>
    /// Runs the native exit callbacks and clears n. When q is set, it also calls _cexit, returns
    /// native startup to not started and clears q. Last it clears u. With n and u cleared,
    /// NeedsNativeStartup can report true again, depending on az() and ba().
    /// </summary>
    [SecurityCritical]
    internal unsafe static int NativeExitCallback(void* cookie)
    {
        _exit_callback();
        n = false;
        if (q)
        {
            _cexit();
            __scrt_current_native_startup_state = __scrt_native_startup_state.__scrt_native_startup_not_started;
            q = false;
        }
        u = false;
        return 0;
    }

    [SecurityCritical]
    [PrePrepareMethod]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal unsafe static void DomainUnload(object sender, EventArgs e)
    {
        // Nothing runs unless app-domain initialization completed. The exchange lets only the
        // first of several unload calls proceed; later calls see 1 and return.
        if (appDomainInitialized != 0 && Interlocked.Exchange(ref domainUnloadStarted, 1) == 0)
        {
            // initializationCount counts live initializations. Only the caller that brings it to zero
            // runs the final teardown (bu).
            bool lastInitialization = Interlocked.Decrement(ref initializationCount) == 0;
            RunAppExitCallbacks();
            if (lastInitialization)
            {
                bu();
            }
        }
    }

    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal unsafe static void CleanupAfterFailure(LanguageSupport* support, Exception innerException)
    {
        // Mirrors DomainUnload for a failed load: it gives back the count raised in
        // InitializeLanguageSupport and runs the same exit steps. Any exception thrown here is
        // wrapped together with innerException as a nested load failure, so the primary cause is
        // kept.
        try
        {
            bool lastInitialization = Interlocked.Decrement(ref initializationCount) == 0;
            RunAppExitCallbacks();
            if (lastInitialization)
            {
                bu();
            }
        }
        catch (Exception nestedException)
        {
            ThrowNestedModuleLoadException(innerException, nestedException);
        }
        catch
        {
            ThrowNestedModuleLoadException(innerException, null);
        }
    }

    /// <summary>
    /// Allocates the GCHandle slot in the holder. This must come before any SetErrorMessage or
    /// GetErrorMessage on the same support, and DestructLanguageSupport frees it.
    /// </summary>
    [SecurityCritical]
    internal unsafe static LanguageSupport* ConstructLanguageSupport(LanguageSupport* support)
    {
        AllocateMessageHandle((HandleHolder*)support);
        return support;
    }

    [SecurityCritical]
    internal unsafe static void DestructLanguageSupport(LanguageSupport* support)
    {
        FreeMessageHandle((HandleHolder*)support);
    }

    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal unsafe static void InitializeLanguageSupport(LanguageSupport* support)
    {
        // acquired records whether initializationCount was raised, so the cleanup decrements only
        // a count that this call added.
        bool acquired = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            SetErrorMessage((HandleHolder*)support, "The C++ module failed to load.\n");
            RuntimeHelpers.PrepareConstrainedRegions();
            // The increment sits in an empty try's finally, inside a constrained region, so the
            // count and the acquired flag are set together and a thread abort cannot land between
            // them.
            try
            {
            }
            finally
            {
                Interlocked.Increment(ref initializationCount);
                acquired = true;
            }
            br(support);
        }
        catch (Exception innerException)
        {
            if (acquired)
            {
                CleanupAfterFailure(support, innerException);
            }
            // The thrown message is whatever the holder held last: the message of the step that
            // failed, or the generic load message if no later step replaced it.
            ThrowModuleLoadException(GetErrorMessage((HandleHolder*)support), innerException);
        }
        catch
        {
            if (acquired)
            {
                CleanupAfterFailure(support, null);
            }
            ThrowModuleLoadException(GetErrorMessage((HandleHolder*)support), null);
        }
    }

    [SecuritySafeCritical]
    internal unsafe static string GetErrorMessage(HandleHolder* holder)
    {
        // The holder's 8 bytes hold a GCHandle's IntPtr. Its Target is cast to string, so this
        // returns null if no message was set since AllocateMessageHandle.
        return (string)GCHandle.FromIntPtr(new IntPtr(*(long*)holder)).Target;
    }

    [SecurityCritical]
    internal unsafe static HandleHolder* SetErrorMessage(HandleHolder* holder, string value)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)holder));
        handle.Target = value;
        return holder;
    }

    [SecurityCritical]
    internal static unsafe void FreeMessageHandle(HandleHolder* holder)
    {
        // Frees the handle and zeroes the slot, so the holder no longer refers to a live handle.
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)holder));
        handle.Free();
        *(long*)holder = 0L;
    }

    /// <summary>
    /// A handle with a null target is allocated up front, so SetErrorMessage only swaps the Target
    /// and never allocates.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe HandleHolder* AllocateMessageHandle(HandleHolder* holder)
    {
        *(long*)holder = (long)GCHandle.ToIntPtr(GCHandle.Alloc(null));
        return holder;
    }

    [SecurityCritical]
    internal static unsafe System.ValueType GetAppDomainHandle()
    {
        // The GCHandle is returned boxed as a ValueType so that the no-handle case can return
        // null.
        if (appDomainHandle != null)
        {
            return GCHandle.FromIntPtr(new IntPtr(appDomainHandle));
        }
        return null;
    }

    [SecurityCritical]
    internal static unsafe void SetAppDomainObject(object value)
    {
        appDomainHandle = null;
        StoreAppDomainObject(value);
    }

    [SecurityCritical]
    internal static bool HasAppDomainObject()
    {
        if (GetAppDomainObject() == null)
        {
            return false;
        }
        return true;
    }

    [SecurityCritical]
    internal static void AddAppDomainReference()
    {
        // The first reference creates the object and restarts the count, so the first call leaves
        // appDomainReferenceCount at 1. Two calls leave 2, and ReleaseAppDomainReference must then
        // be called twice.
        if (!HasAppDomainObject())
        {
            SetAppDomainObject(new object());
            appDomainReferenceCount = 0;
        }
        appDomainReferenceCount++;
    }

    [SecurityCritical]
    internal static void ReleaseAppDomainReference()
    {
        // When the count reaches zero the object is dropped (ClearAppDomainObject). The counts must
        // stay balanced with AddAppDomainReference.
        appDomainReferenceCount--;
        if (appDomainReferenceCount == 0)
        {
            ClearAppDomainObject();
        }
    }

    [SecurityCritical]
    internal static bool AcquireAppDomain()
    {
        AddAppDomainReference();
        return HasAppDomainObject();
    }

    [SecurityCritical]
    internal static void ReleaseAppDomain()
    {
        ReleaseAppDomainReference();
    }

    [SecurityCritical]
    internal unsafe static int _initatexit_m()
    {
        int result = 0;
        // On success it allocates 256 bytes, which is 32 pointer slots of 8 bytes each. It stores
        // the start encoded in both begin and end, an empty list, and returns 1. Without an
        // app-domain object it allocates nothing and returns 0.
        if (AcquireAppDomain() == true)
        {
            IntPtr exitList = Marshal.AllocHGlobal(256);
            __onexitbegin_m = (delegate*<void>*)EncodePointer(exitList.ToPointer());
            __onexitend_m = __onexitbegin_m;
            __exit_list_size_m = 32uL;
            result = 1;
        }
        return result;
    }

    [SecurityCritical]
    internal unsafe static int _initatexit_app_domain()
    {
        // Same setup as _initatexit_m, for the app-domain list, except that it returns 1 whether
        // or not the list was allocated.
        if (AcquireAppDomain() == true)
        {
            IntPtr exitList = Marshal.AllocHGlobal(256);
            __onexitbegin_app_domain = (delegate*<void>*)EncodePointer(exitList.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32uL;
        }
        return 1;
    }

    internal static System.ModuleHandle GetThisModuleHandle()
    {
        return typeof(ThisModule).Module.ModuleHandle;
    }

    [SecurityCritical]
    internal unsafe static delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
    {
        System.ModuleHandle moduleHandle = GetThisModuleHandle();
        // The incoming pointer carries a metadata token, not an address. The (int) cast keeps its
        // low 32 bits, which are resolved within this module into a callable function pointer.
        System.RuntimeMethodHandle runtimeMethodHandle = moduleHandle.ResolveMethodHandle((int)(nint)methodToken);
        IntPtr functionPointer = runtimeMethodHandle.GetFunctionPointer();
        return (delegate*<void*>)functionPointer.ToPointer();
    }
}
