/*
 * Covers Module1's static helpers: help-id lookup from a page's address within a property sheet,
 * the native GUID copy, the load-reason and startup checks that gate managed initialisation, the
 * handle-backed string root, and the reference-counted lock object. Tests that change static
 * fields snapshot them first and restore them in finally blocks, so later tests start from the
 * same values. The lock test assumes no lock object exists when it starts.
 */
using System;
using System.Threading;
using Xunit;

// Module1 keeps its state in static fields, so every test lives in this one class and runs in turn.
// Pointers are fake blocks or bare addresses: the help-id lookups only compare addresses.
public unsafe class Module1Tests
{
	/// <summary>
	/// Expected ids in page order: both sheet tests pair the i-th page offset with HelpIds[i].
	/// </summary>
	private static readonly int[] HelpIds = { 55, 56, 57, 58, 59, 60 };

	[Fact]
	public void SinglePropertiesSheetHelpIdFollowsTheActivePage()
	{
		// Each page pointer is the sheet address plus its offset, so 0x100000 + 2836 must give 56
		// and 0x100000 + 10708 must give 60.
		int[] pages = { 868, 2836, 4804, 6772, 8740, 10708 };
		nint sheet = 0x100000;
		for (int i = 0; i < pages.Length; i++)
		{
			Assert.Equal(HelpIds[i], Module1.CComponentFileProperties_GetHelpId((CComponentFileProperties*)sheet, (CPropertyPage*)(sheet + pages[i])));
		}
		// Offset 668 is the first page of the multi-file sheet, not a page of this sheet, so the
		// lookup falls through to -1.
		Assert.Equal(-1, Module1.CComponentFileProperties_GetHelpId((CComponentFileProperties*)sheet, (CPropertyPage*)(sheet + 668)));
	}

	[Fact]
	public void MultiFilePropertiesSheetHelpIdFollowsTheActivePage()
	{
		int[] pages = { 668, 2840, 5012, 7184, 9356, 11528 };
		nint sheet = 0x200000;
		for (int i = 0; i < pages.Length; i++)
		{
			Assert.Equal(HelpIds[i], Module1.CComponentFilePropsMult_GetHelpId((CComponentFilePropsMult*)sheet, (CPropertyPage*)(sheet + pages[i])));
		}
		// The mirror case: 868 is a single-sheet page offset and gives -1 here.
		Assert.Equal(-1, Module1.CComponentFilePropsMult_GetHelpId((CComponentFilePropsMult*)sheet, (CPropertyPage*)(sheet + 868)));
	}

	[Fact]
	public void NativeGuidIsCopiedFieldByField()
	{
		Guid expected = new Guid("00112233-4455-6677-8899-aabbccddeeff");
		// ToByteArray writes the first three fields little-endian and then the eight trailing
		// bytes, so the pinned array reads as a native _GUID block that FromGUID must turn back
		// into the same Guid.
		byte[] native = expected.ToByteArray();
		fixed (byte* block = native)
		{
			Assert.Equal(expected, Module1.FromGUID((_GUID*)block));
		}
	}

	[Fact]
	public void ManagedInitialisationIsBlockedOnlyUnderProcessAttachOrDetach()
	{
		uint dllmain = Module1.__native_dllmain_reason;
		uint vcclrit = Module1.__native_vcclrit_reason;
		try
		{
			// With both reasons at uint.MaxValue initialisation is allowed. A dllmain reason of 0
			// or 1 then blocks it, and 2 does not.
			Module1.__native_vcclrit_reason = uint.MaxValue;
			Module1.__native_dllmain_reason = uint.MaxValue;
			Assert.True(Module1.LoadReasonAllowsInitialization());
			Module1.__native_dllmain_reason = 0;
			Assert.False(Module1.LoadReasonAllowsInitialization());
			Module1.__native_dllmain_reason = 1;
			Assert.False(Module1.LoadReasonAllowsInitialization());
			Module1.__native_dllmain_reason = 2;
			Assert.True(Module1.LoadReasonAllowsInitialization());
			Module1.__native_dllmain_reason = 1;
			// Once the vcclrit reason is 1, the same dllmain reason 1 no longer blocks.
			Module1.__native_vcclrit_reason = 1;
			Assert.True(Module1.LoadReasonAllowsInitialization());
		}
		finally
		{
			Module1.__native_dllmain_reason = dllmain;
			Module1.__native_vcclrit_reason = vcclrit;
		}
	}

	[Fact]
	public void DefaultDomainStepIsDueUntilDoneWhenTheLoadReasonAllowsIt()
	{
		uint dllmain = Module1.__native_dllmain_reason;
		bool initializedPerProcess = Module1.DefaultDomain_InitializedPerProcess, initializedNative = Module1.DefaultDomain_InitializedNative;
		__enative_startup_state state = Module1.__native_startup_state;
		try
		{
			// With the load reason allowed and startup uninitialised, the step is due while either
			// flag is false and stops once both are true.
			Module1.__native_dllmain_reason = uint.MaxValue;
			Module1.__native_startup_state = __enative_startup_state.__uninitialized;
			Module1.DefaultDomain_InitializedPerProcess = false;
			Module1.DefaultDomain_InitializedNative = true;
			Assert.True(Module1.DefaultDomain_NeedsInitialization());
			Module1.DefaultDomain_InitializedPerProcess = true;
			Module1.DefaultDomain_InitializedNative = false;
			Assert.True(Module1.DefaultDomain_NeedsInitialization());
			Module1.DefaultDomain_InitializedNative = true;
			Assert.False(Module1.DefaultDomain_NeedsInitialization());
			Module1.DefaultDomain_InitializedPerProcess = false;
			// A blocking load reason makes the step not due, even with the per-process flag false.
			Module1.__native_dllmain_reason = 1;
			Assert.False(Module1.DefaultDomain_NeedsInitialization());
			Module1.DefaultDomain_InitializedNative = false;
			Module1.__native_startup_state = __enative_startup_state.__initialized;
			Assert.False(Module1.DefaultDomain_NeedsInitialization());

			// The new domain gets its own copy of Module1's statics, so nothing set above reaches
			// it. ApplicationBase points at the test assembly's folder so the domain can load
			// Module1.
			AppDomain other = AppDomain.CreateDomain("other", null, new AppDomainSetup { ApplicationBase = System.IO.Path.GetDirectoryName(typeof(Module1).Assembly.Location) });
			try
			{
				// DoCallBack cannot return a value, so the callback stores its result in the
				// domain's data for GetData to read back here.
				other.DoCallBack(ValueOfNeedsInitializationInThisDomain);
				Assert.False((bool)other.GetData("NeedsInitialization"));
			}
			finally
			{
				// Unloading in finally keeps a failed assertion from leaving the domain loaded.
				AppDomain.Unload(other);
			}
		}
		finally
		{
			Module1.__native_dllmain_reason = dllmain;
			Module1.__native_startup_state = state;
			Module1.DefaultDomain_InitializedPerProcess = initializedPerProcess;
			Module1.DefaultDomain_InitializedNative = initializedNative;
		}
	}

	// In a domain of its own the fields start over: the load reason allows it, the C runtime is not started.
	private static void ValueOfNeedsInitializationInThisDomain()
	{
		// Only the per-process flag is set; every other field keeps the value this domain starts
		// with.
		Module1.DefaultDomain_InitializedPerProcess = true;
		AppDomain.CurrentDomain.SetData("NeedsInitialization", Module1.DefaultDomain_NeedsInitialization());
	}

	[Fact]
	public void GcRootHoldsTheStepMessageUntilFreed()
	{
		// The root is a stack local, so its address stays fixed without pinning. The constructor
		// must return that same address.
		StringGCRoot root;
		Assert.True(&root == Module1.StringGCRoot_ctor(&root));
		Assert.NotEqual(0, root.handle);
		Assert.Null(Module1.StringGCRoot_GetString(&root));
		// The second assign replaces the first string, and GetString returns only the latest one.
		Module1.StringGCRoot_assign(&root, "The C++ module failed to load.\n");
		Module1.StringGCRoot_assign(&root, "The C++ module failed to load during registration for the unload events.\n");
		Assert.Equal("The C++ module failed to load during registration for the unload events.\n", Module1.StringGCRoot_GetString(&root));
		// The destructor frees the handle and zeroes it.
		Module1.StringGCRoot_dtor(&root);
		Assert.Equal(0, root.handle);
	}

	[Fact]
	public void LockObjectIsCreatedSharedAndReleasedWithTheLastReference()
	{
		// With no lock object, enter and exit do nothing and report false.
		Assert.False(Module1.HasLockObject());
		Assert.False(Module1.EnterLockIfPresent());
		Assert.False(Module1.ExitLockIfPresent());

		// AllocateLock counts as the first reference, so one AddLockReference brings the count to
		// 2 and shares the same object.
		Assert.True(Module1.AllocateLock());
		object lockObject = Module1.GetLockObject();
		Assert.NotNull(lockObject);
		Module1.AddLockReference();
		Assert.Same(lockObject, Module1.GetLockObject());
		Assert.Equal(2, Module1.__lock_ref_count);

		Assert.True(Module1.EnterLockIfPresent());
		Assert.True(Monitor.IsEntered(lockObject));
		Assert.True(Module1.ExitLockIfPresent());
		Assert.False(Monitor.IsEntered(lockObject));

		// Dropping to one reference keeps the object; DeallocateLock then removes it outright.
		Module1.ReleaseLockReference();
		Assert.Same(lockObject, Module1.GetLockObject());
		Module1.DeallocateLock();
		Assert.False(Module1.HasLockObject());
		Assert.True(Module1.__lock_handle == null);

		// AddLockReference with no lock creates a new object at count 1, and the matching release
		// frees it again.
		Module1.AddLockReference();
		Assert.NotSame(lockObject, Module1.GetLockObject());
		Assert.Equal(1, Module1.__lock_ref_count);
		Module1.ReleaseLockReference();
		Assert.False(Module1.HasLockObject());
	}
}
