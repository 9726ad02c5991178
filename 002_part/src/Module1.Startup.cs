using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CrtImplementationDetails
{
	internal class Progress
	{
		internal enum State
		{
			NotStarted,
			Started,
			Completed
		}
	}

	/// <summary>
	/// The module's start-up object. Its first bytes are the root that holds the message of the
	/// start-up step that is running.
	/// </summary>
	internal struct LanguageSupport
	{
		internal StringGCRoot ErrorMessage;
	}

	internal class ModuleLoadException : System.Exception
	{
		internal ModuleLoadException(string message)
			: base(message)
		{
		}

		internal ModuleLoadException(string message, System.Exception innerException)
			: base(message, innerException)
		{
		}
	}

	/// <summary>
	/// A failure of the cleanup that followed a failed load: the first failure is the inner
	/// exception and the cleanup's own failure is kept as NestedException.
	/// </summary>
	internal class ModuleLoadExceptionHandlerException : ModuleLoadException
	{
		internal System.Exception NestedException;

		internal ModuleLoadExceptionHandlerException(string message, System.Exception innerException, System.Exception nestedException)
			: base(message, innerException)
		{
			NestedException = nestedException;
		}
	}

	/// <summary>
	/// Hooks the module's unload handler to both the domain unload and the process exit, whichever
	/// comes first; the handler itself lets only the first call through.
	/// </summary>
	internal class ModuleUninitializer
	{
		internal static ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();

		internal void AddHandler(System.EventHandler handler)
		{
			System.AppDomain.CurrentDomain.DomainUnload += handler;
			System.AppDomain.CurrentDomain.ProcessExit += handler;
		}
	}

	/// <summary>
	/// A type defined in this module, so that its module handle can be looked up.
	/// </summary>
	internal class ThisModule
	{
	}
}

/// <summary>
/// A GCHandle to a string, kept in native memory: its first 4 bytes hold the handle value.
/// </summary>
internal struct StringGCRoot
{
	internal int handle;
}

internal enum __enative_startup_state
{
	__uninitialized,
	__initializing,
	__initialized
}

internal partial class Module1
{
	[FixedAddressValueType]
	internal static uint __native_dllmain_reason = uint.MaxValue;

	[FixedAddressValueType]
	internal static uint __native_vcclrit_reason = uint.MaxValue;

	[FixedAddressValueType]
	internal static __enative_startup_state __native_startup_state;

	[FixedAddressValueType]
	internal static bool DefaultDomain_InitializedPerProcess;

	[FixedAddressValueType]
	internal static bool DefaultDomain_UninitializationDue;

	[FixedAddressValueType]
	internal static bool DefaultDomain_InitializedNative;

	[FixedAddressValueType]
	internal static bool DefaultDomain_InitializedNativeFromCCTOR;

	[FixedAddressValueType]
	internal static int AppDomainCount;

	[FixedAddressValueType]
	internal static uint __exit_list_size;

	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitbegin_m;

	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitend_m;

	/// <summary>
	/// The per-domain initialisation may run only when the native load reason allows managed code.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool DefaultDomain_HasPerProcess()
	{
		return LoadReasonAllowsInitialization();
	}

	/// <summary>
	/// The native start-up and the process exit list belong to the default domain.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool DefaultDomain_HasNative()
	{
		return System.AppDomain.CurrentDomain.IsDefaultAppDomain();
	}

	/// <summary>
	/// Default domain start-up. The C runtime is started here only when no native start-up ran before;
	/// DefaultDomain_InitializedNativeFromCCTOR records it so that UninitializeDefaultDomainCallback shuts
	/// it down, and a native start-up still running is a conflict (run-time error 31). Then the process
	/// exit list is made, the module's exit-time destructor is registered on it,
	/// DefaultDomain_InitializedPerProcess marks that done and DefaultDomain_UninitializationDue marks the
	/// uninitialisation as due.
	/// </summary>
	internal static void DefaultDomain_Initialize()
	{
		if (__native_startup_state == __enative_startup_state.__initializing)
		{
			_amsg_exit(31);
		}
		if (!DefaultDomain_InitializedNative && __native_startup_state == __enative_startup_state.__uninitialized)
		{
			__native_startup_state = __enative_startup_state.__initializing;
			__security_init_cookie();
			__native_startup_state = __enative_startup_state.__initialized;
			DefaultDomain_InitializedNativeFromCCTOR = true;
		}
		DefaultDomain_InitializedNative = true;
		_initatexit_m();
		RegisterGlobalExitDestructor();
		DefaultDomain_InitializedPerProcess = true;
		DefaultDomain_UninitializationDue = true;
	}

	/// <summary>
	/// The initialisation chain: the start-up fields are reset, the default domain gets its own step when
	/// one is due (DefaultDomain_NeedsInitialization), the domain's exit list is made, and the unload
	/// handler is registered last. CurrentDomain_Initialized then marks the domain as initialised, so
	/// DomainUnload cleans it up.
	/// </summary>
	[DebuggerStepThroughAttribute]
	internal unsafe static void LanguageSupport_RunInitializationSteps(CrtImplementationDetails.LanguageSupport* lptr)
	{
		ResetCurrentDomainInitialized();
		ResetCurrentDomainUninitialized();
		ResetCurrentDomainIsDefaultDomain();
		ResetCurrentDomainInitializedVtables();
		ResetCurrentDomainInitializedNative();
		ResetCurrentDomainInitializedPerProcess();
		ResetCurrentDomainInitializedPerAppDomain();
		if (DefaultDomain_HasNative() && DefaultDomain_NeedsInitialization())
		{
			LanguageSupport_InitializeDefaultDomain(lptr);
		}
		_initatexit_app_domain();
		LanguageSupport_InitializeUninitializer(lptr);
		CurrentDomain_Initialized = 1;
	}

	/// <summary>
	/// Uninitialises the default domain once, after its last reference is gone.
	/// </summary>
	internal unsafe static void DefaultDomain_Uninitialize()
	{
		if (DefaultDomain_NeedsUninitialization())
		{
			UninitializeDefaultDomainCallback(null);
			DefaultDomain_UninitializationDue = false;
		}
	}

	internal unsafe static void _app_exit_callback()
	{
		fixed (uint* size = &__exit_list_size_app_domain)
		fixed (delegate*<void>** end = &__onexitend_app_domain)
		fixed (delegate*<void>** begin = &__onexitbegin_app_domain)
		{
			_exit_helper(size, end, begin);
		}
	}

	internal unsafe static void _exit_callback()
	{
		fixed (uint* size = &__exit_list_size)
		fixed (delegate*<void>** end = &__onexitend_m)
		fixed (delegate*<void>** begin = &__onexitbegin_m)
		{
			_exit_helper(size, end, begin);
		}
	}

	/// <summary>
	/// Runs an exit list made by _initatexit_m or _initatexit_app_domain, last registered first.
	/// Each entry is cleared before it runs and the pointers are read again after it, since it may
	/// register another. The list is then freed and the lock reference its set-up took is dropped.
	/// </summary>
	internal unsafe static void _exit_helper(uint* __pexit_list_size, delegate*<void>** __ponexitend_e, delegate*<void>** __ponexitbegin_e)
	{
		if (*__pexit_list_size == 0)
		{
			return;
		}
		delegate*<void>* begin;
		while (true)
		{
			begin = (delegate*<void>*)DecodePointer(*__ponexitbegin_e);
			delegate*<void>* end = (delegate*<void>*)DecodePointer(*__ponexitend_e);
			while ((nint)end > (nint)begin && *(delegate*<void>*)((nint)end - 4) == null)
			{
				end = (delegate*<void>*)((nint)end - 4);
			}
			if ((nint)end <= (nint)begin)
			{
				break;
			}
			delegate*<void> func = *(delegate*<void>*)((nint)end - 4);
			*(delegate*<void>*)((nint)end - 4) = null;
			func();
		}
		System.Runtime.InteropServices.Marshal.FreeHGlobal(new System.IntPtr(begin));
		*__ponexitbegin_e = (delegate*<void>*)_encoded_null();
		*__ponexitend_e = *__ponexitbegin_e;
		*__pexit_list_size = 0u;
		DeallocateLock();
	}

	/// <summary>
	/// Appends func to the process exit list that UninitializeDefaultDomainCallback runs. Returns 0, or -1
	/// when it failed.
	/// </summary>
	internal unsafe static int _atexit_m(delegate*<void> func)
	{
		fixed (uint* size = &__exit_list_size)
		fixed (delegate*<void>** end = &__onexitend_m)
		fixed (delegate*<void>** begin = &__onexitbegin_m)
		{
			return _atexit_helper(func, size, end, begin);
		}
	}

	/// <summary>
	/// Stores the lock object in a new GCHandle kept in __lock_handle, or in the one already there.
	/// </summary>
	[DebuggerStepThroughAttribute]
	internal unsafe static void SetLockObject(object value)
	{
		if (__lock_handle == null)
		{
			__lock_handle = System.Runtime.InteropServices.GCHandle.ToIntPtr(System.Runtime.InteropServices.GCHandle.Alloc(value)).ToPointer();
		}
		else
		{
			System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.FromIntPtr(new System.IntPtr(__lock_handle));
			handle.Target = value;
		}
	}

	/// <summary>
	/// Returns the lock object, or null when none is held.
	/// </summary>
	[DebuggerStepThroughAttribute]
	internal static object GetLockObject()
	{
		System.ValueType value = GetLockHandle();
		if (value != null)
		{
			return ((System.Runtime.InteropServices.GCHandle)value).Target;
		}
		return null;
	}

	/// <summary>
	/// Frees the GCHandle in __lock_handle and clears it, so the next AddLockReference makes a new lock object.
	/// </summary>
	[DebuggerStepThroughAttribute]
	internal unsafe static void FreeLockObject()
	{
		System.ValueType value = GetLockHandle();
		if (value != null)
		{
			((System.Runtime.InteropServices.GCHandle)value).Free();
			__lock_handle = null;
		}
	}
}
