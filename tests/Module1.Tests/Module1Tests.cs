using System;
using System.Threading;
using Xunit;

// Module1 keeps its state in static fields, so every test lives in this one class and runs in turn.
// Pointers are fake blocks or bare addresses: the help-id lookups only compare addresses.
public unsafe class Module1Tests
{
	private static readonly int[] HelpIds = { 55, 56, 57, 58, 59, 60 };

	[Fact]
	public void SinglePropertiesSheetHelpIdFollowsTheActivePage()
	{
		int[] pages = { 868, 2836, 4804, 6772, 8740, 10708 };
		nint sheet = 0x100000;
		for (int i = 0; i < pages.Length; i++)
		{
			Assert.Equal(HelpIds[i], Module1.adf((CComponentFileProperties*)sheet, (CPropertyPage*)(sheet + pages[i])));
		}
		Assert.Equal(-1, Module1.adf((CComponentFileProperties*)sheet, (CPropertyPage*)(sheet + 668)));
	}

	[Fact]
	public void MultiFilePropertiesSheetHelpIdFollowsTheActivePage()
	{
		int[] pages = { 668, 2840, 5012, 7184, 9356, 11528 };
		nint sheet = 0x200000;
		for (int i = 0; i < pages.Length; i++)
		{
			Assert.Equal(HelpIds[i], Module1.aga((CComponentFilePropsMult*)sheet, (CPropertyPage*)(sheet + pages[i])));
		}
		Assert.Equal(-1, Module1.aga((CComponentFilePropsMult*)sheet, (CPropertyPage*)(sheet + 868)));
	}

	[Fact]
	public void NativeGuidIsCopiedFieldByField()
	{
		Guid expected = new Guid("00112233-4455-6677-8899-aabbccddeeff");
		byte[] native = expected.ToByteArray();
		fixed (byte* block = native)
		{
			Assert.Equal(expected, Module1.ahp((_GUID*)block));
		}
	}

	[Fact]
	public void ManagedInitialisationIsBlockedOnlyUnderProcessAttachOrDetach()
	{
		uint dllmain = Module1.__native_dllmain_reason;
		uint vcclrit = Module1.__native_vcclrit_reason;
		try
		{
			Module1.__native_vcclrit_reason = uint.MaxValue;
			Module1.__native_dllmain_reason = uint.MaxValue;
			Assert.True(Module1.ahl());
			Module1.__native_dllmain_reason = 0;
			Assert.False(Module1.ahl());
			Module1.__native_dllmain_reason = 1;
			Assert.False(Module1.ahl());
			Module1.__native_dllmain_reason = 2;
			Assert.True(Module1.ahl());
			Module1.__native_dllmain_reason = 1;
			Module1.__native_vcclrit_reason = 1;
			Assert.True(Module1.ahl());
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
		bool xv = Module1.xv, xx = Module1.xx;
		__enative_startup_state state = Module1.__native_startup_state;
		try
		{
			Module1.__native_dllmain_reason = uint.MaxValue;
			Module1.__native_startup_state = __enative_startup_state.__uninitialized;
			Module1.xv = false;
			Module1.xx = true;
			Assert.True(Module1.ahv());
			Module1.xv = true;
			Module1.xx = false;
			Assert.True(Module1.ahv());
			Module1.xx = true;
			Assert.False(Module1.ahv());
			Module1.xv = false;
			Module1.__native_dllmain_reason = 1;
			Assert.False(Module1.ahv());
			Module1.xx = false;
			Module1.__native_startup_state = __enative_startup_state.__initialized;
			Assert.False(Module1.ahv());

			AppDomain other = AppDomain.CreateDomain("other", null, new AppDomainSetup { ApplicationBase = System.IO.Path.GetDirectoryName(typeof(Module1).Assembly.Location) });
			try
			{
				other.DoCallBack(ValueOfAhvInThisDomain);
				Assert.False((bool)other.GetData("ahv"));
			}
			finally
			{
				AppDomain.Unload(other);
			}
		}
		finally
		{
			Module1.__native_dllmain_reason = dllmain;
			Module1.__native_startup_state = state;
			Module1.xv = xv;
			Module1.xx = xx;
		}
	}

	// In a domain of its own the fields start over: the load reason allows it, the C runtime is not started.
	private static void ValueOfAhvInThisDomain()
	{
		Module1.xv = true;
		AppDomain.CurrentDomain.SetData("ahv", Module1.ahv());
	}

	[Fact]
	public void GcRootHoldsTheStepMessageUntilFreed()
	{
		er root;
		Assert.True(&root == Module1.aiu(&root));
		Assert.NotEqual(0, root.handle);
		Assert.Null(Module1.aix(&root));
		Module1.aiw(&root, "The C++ module failed to load.\n");
		Module1.aiw(&root, "The C++ module failed to load during registration for the unload events.\n");
		Assert.Equal("The C++ module failed to load during registration for the unload events.\n", Module1.aix(&root));
		Module1.aiv(&root);
		Assert.Equal(0, root.handle);
	}

	[Fact]
	public void LockObjectIsCreatedSharedAndReleasedWithTheLastReference()
	{
		Assert.False(Module1.aje());
		Assert.False(Module1.ajj());
		Assert.False(Module1.ajk());

		Assert.True(Module1.ajl());
		object lockObject = Module1.ajc();
		Assert.NotNull(lockObject);
		Module1.ajf();
		Assert.Same(lockObject, Module1.ajc());
		Assert.Equal(2, Module1.yj);

		Assert.True(Module1.ajj());
		Assert.True(Monitor.IsEntered(lockObject));
		Assert.True(Module1.ajk());
		Assert.False(Monitor.IsEntered(lockObject));

		Module1.ajg();
		Assert.Same(lockObject, Module1.ajc());
		Module1.ajm();
		Assert.False(Module1.aje());
		Assert.True(Module1.yi == null);

		Module1.ajf();
		Assert.NotSame(lockObject, Module1.ajc());
		Assert.Equal(1, Module1.yj);
		Module1.ajg();
		Assert.False(Module1.aje());
	}
}
