/*
 * Connects managed code to native window, string and component-library functions, drives two
 * six-page property sheets, and runs the module's C++ runtime start-up and shut-down. The extern
 * declarations route calls into named DLL exports or into native bodies bound to this module. The
 * sheet and page helpers reach native objects through fixed byte offsets, bind dialog controls to
 * data fields, and map pages to help ids 55 to 60. The lower half tracks per-domain initialisation
 * state, a reference-counted lock object held through a GCHandle, and encoded exit-callback lists
 * that _atexit_helper grows under that lock. Load runs through LanguageSupport_Initialize, which
 * adds one to AppDomainCount; unload runs through DomainUnload, whose decrement to zero triggers
 * DefaultDomain_Uninitialize.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
	/// <summary>
	/// Set to 1 by the first DomainUnload call that passes its check, through Interlocked.Exchange,
	/// and set back to 0 by ResetCurrentDomainUninitialized. FixedAddressValueType keeps this
	/// static at one address while the domain lives, so a pointer taken to it stays valid. The
	/// fields below carry the same attribute for the same reason.
	/// </summary>
	[FixedAddressValueType]
	internal static int CurrentDomain_Uninitialized;

	/// <summary>
	/// Progress of the per-appdomain initialisation step. ResetCurrentDomainInitializedPerAppDomain
	/// returns it to Progress.State.NotStarted.
	/// </summary>
	[FixedAddressValueType]
	internal static CrtImplementationDetails.Progress.State CurrentDomain_InitializedPerAppDomain;

	/// <summary>
	/// Whether the current domain is the default one. ResetCurrentDomainIsDefaultDomain clears it
	/// to false.
	/// </summary>
	[FixedAddressValueType]
	internal static bool CurrentDomain_IsDefaultDomain;

	/// <summary>
	/// Progress of native initialisation for this domain. ResetCurrentDomainInitializedNative
	/// returns it to NotStarted.
	/// </summary>
	[FixedAddressValueType]
	internal static CrtImplementationDetails.Progress.State CurrentDomain_InitializedNative;

	/// <summary>
	/// Must be nonzero for DomainUnload to do any work. While it is 0, an unload event passes
	/// through without touching AppDomainCount.
	/// </summary>
	[FixedAddressValueType]
	internal static int CurrentDomain_Initialized;

	/// <summary>
	/// Progress of vtable initialisation for this domain. ResetCurrentDomainInitializedVtables
	/// returns it to NotStarted.
	/// </summary>
	[FixedAddressValueType]
	internal static CrtImplementationDetails.Progress.State CurrentDomain_InitializedVtables;

	/// <summary>
	/// Progress of per-process initialisation seen from this domain.
	/// ResetCurrentDomainInitializedPerProcess returns it to NotStarted.
	/// </summary>
	[FixedAddressValueType]
	internal static CrtImplementationDetails.Progress.State CurrentDomain_InitializedPerProcess;

	/// <summary>
	/// Capacity, in 4-byte entries, of the per-domain exit list. _initatexit_app_domain sets it to
	/// 32, and _atexit_helper enlarges it through a pointer when the list fills.
	/// </summary>
	[FixedAddressValueType]
	internal static uint __exit_list_size_app_domain;

	/// <summary>
	/// Start of the per-domain exit list, stored only in EncodePointer form. It must be decoded
	/// before any arithmetic, and it equals the end pointer while the list is empty.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitbegin_app_domain;

	/// <summary>
	/// One past the last used entry of the per-domain exit list, also stored encoded. The distance
	/// from the decoded start, divided by 4, gives the number of entries in use.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitend_app_domain;

	/// <summary>
	/// Pointer form of the GCHandle that holds the lock object, or null when none exists.
	/// GetLockHandle returns null in that case instead of building a handle from a null pointer.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe void* __lock_handle;

	/// <summary>
	/// Number of outstanding AddLockReference calls. It is reset to 0 whenever a new lock object is
	/// created, and FreeLockObject runs when ReleaseLockReference brings it back to 0.
	/// </summary>
	[FixedAddressValueType]
	internal static int __lock_ref_count;

	/// <summary>
	/// Paired with EncodePointer. _atexit_helper decodes the stored begin and end of an exit list
	/// before measuring or growing it, and the list pointers are kept encoded at all other times.
	/// </summary>
	[DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* DecodePointer(void* Ptr);

	[DllImport("MSVCR100.dll", EntryPoint = "_encoded_null", CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	public static extern unsafe void* _encoded_null();

	/// <summary>
	/// _initatexit_m, _initatexit_app_domain and _atexit_helper pass every exit-list pointer
	/// through this before storing it. Each stored value therefore has to go through DecodePointer
	/// before it is used.
	/// </summary>
	[DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* EncodePointer(void* Ptr);

	/// <summary>
	/// With CallingConvention.ThisCall, the first argument, p0, is passed as the native object's
	/// this pointer. SetLastError = true makes the marshaller save the thread's last Win32 error
	/// after the call, where Marshal.GetLastWin32Error can read it.
	/// </summary>
	[DllImport("PropertiesModule.dll", EntryPoint = "?isTagQuote@RWWString@@QBE_NXZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe char* RWWString_isTagQuote_const(RWWString* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?isTagQuote@RWWString@@QAE_NXZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe char* RWWString_isTagQuote(RWWString* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?length@RWWString@@QBEIXZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int RWWString_length(RWWString* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?length@HDFileName@@QBEHXZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int HDFileName_length(HDFileName* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?getFileType@ComponentLibrary@@QBEHXZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int ComponentLibrary_getFileType(ComponentLibrary* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?getLastFileVersion@ComponentLibrary@@QBE?AW4SaveAsVersion@1@XZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe ComponentLibrary.SaveAsVersion ComponentLibrary_getLastFileVersion(ComponentLibrary* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?getLibraryFileName@CCompLibAccessor@@UAE?AVHDFileName@@XZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe HDFileName* CCompLibAccessor_getLibraryFileName(CCompLibAccessor* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?operator=@HDFileName@@QAEAAV1@ABV1@@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe HDFileName* HDFileName_assign(CCompLibAccessor* p0, HDFileName* p1);

	[DllImport("PropertiesModule.dll", EntryPoint = "?operator=@CCompLibAccessor@@QAEAAV1@ABV1@@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe HDFileName* CCompLibAccessor_assign(CCompLibAccessor* p0, HDFileName* p1);

	[DllImport("PropertiesModule.dll", EntryPoint = "?subscribeToDesktopChanges@CDesktopCompLibCache@@QAEXPAVICompLibChangeSubscriber@@@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void CDesktopCompLibCache_subscribeToDesktopChanges(CDesktopCompLibCache* p0, ICompLibChangeSubscriber* p1);

	[DllImport("PropertiesModule.dll", EntryPoint = "?unsubscribeFromDesktopChanges@CDesktopCompLibCache@@QAEXPAVICompLibChangeSubscriber@@@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void CDesktopCompLibCache_unsubscribeFromDesktopChanges(CDesktopCompLibCache* p0, ICompLibChangeSubscriber* p1);

	[DllImport("PropertiesModule.dll", EntryPoint = "?getDesktopCompLibCache@CDesktopCompLibAccessor@@IAEPAVCDesktopCompLibCache@@XZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe CDesktopCompLibCache* CDesktopCompLibAccessor_getDesktopCompLibCache(CDesktopCompLibAccessor* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "??_7CDesktopReadWriteCompLibAccessor@@6B@", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe ComponentLibrary* CDesktopReadWriteCompLibAccessor_vftable(CDesktopReadWriteCompLibAccessor* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?loadLibrary@CDesktopReadWriteCompLibAccessor@@MAEPAVComponentLibrary@@ABVHDFileName@@@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe ComponentLibrary* CDesktopReadWriteCompLibAccessor_loadLibrary_fromFileName(CDesktopReadWriteCompLibAccessor* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?loadLibrary@CDesktopReadWriteCompLibAccessor@@MAE?AW4HDError@@W4HDSharingMode@@PAPAVComponentLibrary@@@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe ComponentLibrary* CDesktopReadWriteCompLibAccessor_loadLibrary_withSharingMode(CDesktopReadWriteCompLibAccessor* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?getComponent@CDesktopReadWriteCompLibAccessor@@MAEPAVComponent@@PB_WW4CompType@@@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe Component* CDesktopReadWriteCompLibAccessor_getComponent(CDesktopReadWriteCompLibAccessor* p0, char* p1, CompType p2);

	[DllImport("PropertiesModule.dll", EntryPoint = "?onInitDialog@CCmpFileWarningDlg@@MAEHXZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void CCmpFileWarningDlg_onInitDialog(CCmpFileWarningDlg* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?GetData@?$CSimpleStringT@_W$0A@@ATL@@QBEPB_WXZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe char* CSimpleStringT_GetData(ATL.CSimpleStringT* p0);

	/// <summary>
	/// The native return is a 16-bit character, so MarshalAs(UnmanagedType.U2) keeps it as one
	/// UTF-16 unit in the managed char.
	/// </summary>
	[DllImport("PropertiesModule.dll", EntryPoint = "?GetAt@?$CSimpleStringT@_W$0A@@ATL@@QBE_WH@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U2)]
	internal static extern unsafe char CSimpleStringT_GetAt(ATL.CSimpleStringT* p0, int p1);

	[DllImport("PropertiesModule.dll", EntryPoint = "?GetLength@?$CSimpleStringT@_W$0A@@ATL@@QBEHXZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int CSimpleStringT_GetLength(ATL.CSimpleStringT* p0);

	/// <summary>
	/// MarshalAs(UnmanagedType.U1) reads the native bool as a single byte. The default bool
	/// marshalling would read a 4-byte value instead.
	/// </summary>
	[DllImport("PropertiesModule.dll", EntryPoint = "?IsEmpty@?$CSimpleStringT@_W$0A@@ATL@@QBE_NXZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool CSimpleStringT_IsEmpty(ATL.CSimpleStringT* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?Come@?$CStringT@_WV?$StrTraitMFC_DLL@_WV?$ChTraitsCRT@_W@ATL@@U?$CRuntimeClassTraits@_W@ATL@@@ATL@@@ATL@@QAEAAV01@ABV01@@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe ATL.CStringT* String__Concatenate(ATL.CStringT* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?_Concatenate@String@@SA?AVRWTValue@@ABV2@0@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe ATL.CStringT* String__Concatenate(ATL.CStringT* p0, ATL.CStringT* p1);

	[DllImport("PropertiesModule.dll", EntryPoint = "?_Concatenate@String@@SA?AVRWTValue@@ABV2@PB_W@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe ATL.CStringT* String__Concatenate(ATL.CStringT* p0, char* p1);

	[DllImport("PropertiesModule.dll", EntryPoint = "?Check@?$CStringT@_WV?$StrTraitMFC_DLL@_WV?$ChTraitsCRT@_W@ATL@@U?$CRuntimeClassTraits@_W@ATL@@@ATL@@@ATL@@QAEXXZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void CStringT_Check(ATL.CStringT* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?Concat@String@@QBE?AVRWTValue@@ABV2@0@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe ATL.CStringT* String_Concat(ATL.CStringT* p0, ATL.CStringT* p1);

	[DllImport("PropertiesModule.dll", EntryPoint = "?Concat@String@@QBE?AVRWTValue@@PB_W0@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe ATL.CStringT* String_Concat(ATL.CStringT* p0, char* p1);

	[DllImport("PropertiesModule.dll", EntryPoint = "?Mid@?$CSimpleStringT@_W$0A@@ATL@@QBE?AV12@HH@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe ATL.CStringT* CSimpleStringT_Mid(ATL.CStringT* p0, ATL.CSimpleStringT* p1);

	[DllImport("PropertiesModule.dll", EntryPoint = "?Delete@String@@QBE?AVRWTValue@@PB_W@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe ATL.CStringT* CSimpleStringT_Mid(ATL.CStringT* p0, char* p1);

	[DllImport("PropertiesModule.dll", EntryPoint = "?Find@?$CStringT@_WV?$StrTraitMFC_DLL@_WV?$ChTraitsCRT@_W@ATL@@U?$CRuntimeClassTraits@_W@ATL@@@ATL@@@ATL@@QBEHPB_W@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int CStringT_Find(ATL.CStringT* p0, char* p1);

	[DllImport("PropertiesModule.dll", EntryPoint = "?Find@?$CStringT@_WV?$StrTraitMFC_DLL@_WV?$ChTraitsCRT@_W@ATL@@U?$CRuntimeClassTraits@_W@ATL@@@ATL@@@ATL@@QBEHPB_WH@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int CStringT_Find(ATL.CStringT* p0, char* p1, int p2);

	[DllImport("PropertiesModule.dll", EntryPoint = "?Tail@String@@QBE?AVRWTValue@@XZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe ATL.CStringT* String_Tail(ATL.CStringT* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?Tokenize@String@@QBE?AVRWTValue@@ABV2@I@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe ATL.CStringT* String_Tokenize(ATL.CStringT* p0, ATL.CStringT* p1, int p2);

	[DllImport("PropertiesModule.dll", EntryPoint = "?Tokenize@String@@QBE?AVRWTValue@@ABV2@II@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe ATL.CStringT* String_Tokenize(ATL.CStringT* p0, ATL.CStringT* p1, int p2, int p3);

	[DllImport("PropertiesModule.dll", EntryPoint = "?_RWC_NSTR_GROW_BY@@3IA", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int _RWC_NSTR_GROW_BY(char* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?SetString@?$CStringT@_WV?$StrTraitMFC_DLL@_WV?$ChTraitsCRT@_W@ATL@@U?$CRuntimeClassTraits@_W@ATL@@@ATL@@@ATL@@QAEXPB_WH@Z", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void CStringT_SetString(ATL.CSimpleStringT* p0, char* p1, int p2, char* p3, int p4);

	[DllImport("PropertiesModule.dll", EntryPoint = "?_Concatenate@String@@SA?AVRWTValue@@ABV2@0PBVRWSubstring@@@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe ATL.CStringT* String__Concatenate(ATL.CStringT* p0, ATL.IAtlStringMgr* p1);

	[DllImport("PropertiesModule.dll", EntryPoint = "?GetManager@?$CSimpleStringT@_W$0A@@ATL@@QBEPAVIAtlStringMgr@2@XZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe ATL.IAtlStringMgr* CSimpleStringT_GetManager(ATL.CStringT* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?Find@?$CStringT@_WV?$StrTraitMFC_DLL@_WV?$ChTraitsCRT@_W@ATL@@U?$CRuntimeClassTraits@_W@ATL@@@ATL@@@ATL@@QBEHPB_W@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int CStringT_Find_duplicate(ATL.CStringT* p0, char* p1);

	[DllImport("KERNEL32.dll", EntryPoint = "LocalFree", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* LocalFree(void* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "__CxxQueryExceptionSize", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int __CxxQueryExceptionSize();

	[DllImport("PropertiesModule.dll", EntryPoint = "__CxxDetectRethrow", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int __CxxDetectRethrow(void* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?GetSafeOwner@CWnd@@QBEPAV1@PAV1@@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe CWnd* CWnd_GetSafeOwner(CWnd* p0);

	/// <summary>
	/// Binds the same USER32 GetParent export as GetParent further down, but types the result as
	/// CWnd*. CComponentFilePropertiesPage_OnCancel feeds it the result of GetParent and casts what
	/// it returns to the sheet type.
	/// </summary>
	[DllImport("USER32.dll", EntryPoint = "GetParent", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe CWnd* GetParentAsCWnd(HWND__* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?GetDlgItem@CWnd@@QBEPAV1@H@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe CWnd* CWnd_GetDlgItem(CWnd* p0, int p1);

	[DllImport("PropertiesModule.dll", EntryPoint = "?SetWindowText@CWnd@@QAEXPB_W@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void CWnd_SetWindowText(CWnd* p0, char* p1);

	[DllImport("PropertiesModule.dll", EntryPoint = "?SetWindowText@CWnd@@QAEXPAVRWTValue@@@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void CWnd_SetWindowText(CWnd* p0, ATL.CStringT* p1);

	[DllImport("PropertiesModule.dll", EntryPoint = "?MoveWindow@CWnd@@QAEXHHHHH@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void CWnd_MoveWindow(CWnd* p0, int p1, int p2, int p3, int p4, int p5);

	[DllImport("PropertiesModule.dll", EntryPoint = "?MoveWindow@CWnd@@QAEXABVCRect@@H@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void CWnd_MoveWindow(CWnd* p0, tagRECT* p1);

	[DllImport("PropertiesModule.dll", EntryPoint = "?ShowWindow@CWnd@@QAEHH@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int CWnd_ShowWindow(CWnd* p0, int p1);

	[DllImport("PropertiesModule.dll", EntryPoint = "?EnableWindow@CWnd@@QAEHH@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int CWnd_EnableWindow(CWnd* p0, int p1);

	[DllImport("PropertiesModule.dll", EntryPoint = "?GetParent@CWnd@@QBEPAV1@XZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe CWnd* CWnd_GetParent(CWnd* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?PostMessage@CWnd@@QAEHIIJ@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int CWnd_PostMessage(CWnd* p0, char* p1, char* p2, uint p3);

	[DllImport("PropertiesModule.dll", EntryPoint = "?SendMessage@CWnd@@QAEHIIJ@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int CWnd_UpdateData(CWnd* p0, int p1);

	[DllImport("PropertiesModule.dll", EntryPoint = "?UpdateData@CWnd@@UAEHH@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void CWnd_UpdateData(CWnd* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?SetFocus@CWnd@@QAEXXZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void CWnd_SetFocus(CWnd* p0);

	/// <summary>
	/// Has no DllImport. MethodImplOptions.Unmanaged marks the body as native code, and PreserveSig
	/// keeps the signature exactly as declared. Callers pass a sheet or page cast to CWnd together
	/// with a help id: 55 to 60, or -1 on the sheet path when the active page is not one of the
	/// six.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ShowHelp(CWnd* p0, int p1);

	[DllImport("PropertiesModule.dll", EntryPoint = "?GetWindowRect@@YAHPAUHWND__@@PAUtagRECT@@@Z", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int GetWindowRect(HWND__* p0, tagRECT* p1);

	/// <summary>
	/// C runtime conversion that writes the text of p0 in radix p2 into the buffer p1 and returns
	/// that buffer. The caller must supply a buffer large enough for the digits, the sign and the
	/// terminator.
	/// </summary>
	[DllImport("PropertiesModule.dll", EntryPoint = "_ltow", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe char* _ltow(int p0, char* p1, int p2);

	[DllImport("KERNEL32.dll", EntryPoint = "DeleteCriticalSection", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void DeleteCriticalSection(_RTL_CRITICAL_SECTION* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?MapDialogRect@@YAHPAUHWND__@@PAUtagRECT@@@Z", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int MapDialogRect(HWND__* p0, tagRECT* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int alm(CAutoFontPropertySheet* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?DDX_Text@@YGXPAVCDataExchange@@HAAVRWTValue@@@Z", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void DDX_Text(CDataExchange* p0, int p1, ATL.CStringT* p2);

	[DllImport("PropertiesModule.dll", EntryPoint = "?DDX_Text@@YGXPAVCDataExchange@@HAAH@Z", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void DDX_Text(CDataExchange* p0, int p1, int* p2);

	[DllImport("KERNEL32.dll", EntryPoint = "FindNextFileW", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int FindNextFileW(void* p0, _WIN32_FIND_DATAW* p1);

	[DllImport("PropertiesModule.dll", EntryPoint = "?SetModified@CPropertyPage@@IAEXI@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe CPropertyPage* CPropertyPage_SetModified(CPropertyPage* p0, uint p1, uint p2, uint p3);

	[DllImport("PropertiesModule.dll", EntryPoint = "?GetPSP@CPropertyPage@@IBEPAU_PROPSHEETPAGEW@@XZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe _PROPSHEETPAGEW* CPropertyPage_GetPSP(CPropertyPage* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?OnCancel@CPropertyPage@@UAEXXZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int CPropertyPage_OnCancel(CPropertyPage* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?OnSetActive@CPropertyPage@@UAEHXZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int CPropertyPage_OnSetActive(CPropertyPage* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?SetModified@CPropertyPage@@IAEXH@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void CPropertyPage_SetModified(CPropertyPage* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?PreTranslateMessage@CPropertyPage@@UAEHPAUtagMSG@@@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int CPropertyPage_PreTranslateMessage(CPropertyPage* p0, tagMSG* p1);

	/// <summary>
	/// Allocates the string it returns through p1. That string has to be released with
	/// RpcStringFreeW, which takes the same ushort** form.
	/// </summary>
	[DllImport("RPCRT4.dll", EntryPoint = "UuidToStringW", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int UuidToStringW(_GUID* p0, ushort** p1);

	[DllImport("PropertiesModule.dll", EntryPoint = "?Throw_Exception@C1IPEM@@QAEXPAVCIPEM__Exceptions@@PB_W@Z", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

	[DllImport("PropertiesModule.dll", EntryPoint = "?Detach@CGdiObject@@QAEPAXXZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int CGdiObject_Detach(CGdiObject* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?DDX_CBIndex@@YGXPAVCDataExchange@@HAAH@Z", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void DDX_CBIndex(CDataExchange* p0, int p1, int* p2);

	/// <summary>
	/// p2 is marshalled as one byte through MarshalAs(UnmanagedType.U1), which matches a native
	/// bool rather than a 4-byte BOOL.
	/// </summary>
	[DllImport("PropertiesModule.dll", EntryPoint = "?WriteHDRegBool@@YAXPB_W0_N@Z", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void WriteHDRegBool(char* p0, char* p1, [MarshalAs(UnmanagedType.U1)] bool p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void alu(CCompMan* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?GetFileType@@YA?AW4FileType@@ABVHDFileName@@@Z", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe FileType GetFileType(HDFileName* p0);

	[DllImport("USER32.dll", EntryPoint = "GetParent", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe HWND__* GetParent(HWND__* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?searchForString@@YA?AVRWWString@@ABV1@0PBD@Z", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe RWWString* searchForString(RWWString* p0, RWWString* p1, char* p2);

	[DllImport("KERNEL32.dll", EntryPoint = "FindClose", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int FindClose(void* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe CProfessionalFileDlg* CProfessionalFileDlg_ctor(CProfessionalFileDlg* p0, int p1, char* p2, char* p3, uint p4, char* p5, CWnd* p6);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int alx(CProfessionalFileDlg* p0);

	[DllImport("USER32.dll", EntryPoint = "IsWindowEnabled", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int IsWindowEnabled(HWND__* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void _com_issue_error(int p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void BXFileDialog_dtor(BXFileDialog* p0);

	/// <summary>
	/// Fills the _GUID at p0 and returns an HRESULT, 0 on success. FromGUID further down turns such
	/// a struct into a System.Guid.
	/// </summary>
	[DllImport("OLE32.dll", EntryPoint = "CoCreateGuid", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int CoCreateGuid(_GUID* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "__CxxUnregisterExceptionObject", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void __CxxUnregisterExceptionObject(void* p0, int p1);

	[DllImport("USER32.dll", EntryPoint = "GetClientRect", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int GetClientRect(HWND__* p0, tagRECT* p1);

	[DllImport("PropertiesModule.dll", EntryPoint = "??3@YAXPAX@Z", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void delete(void* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "??0CDialog@@QAE@INPAVCWnd@@@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe CDialog* CDialog_ctor(CDialog* p0, uint p1, CWnd* p2);

	[DllImport("PropertiesModule.dll", EntryPoint = "?DoModal@CDialog@@UAEHXZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int CDialog_DoModal(CDialog* p0, char* p1, CWnd* p2);

	[DllImport("PropertiesModule.dll", EntryPoint = "?DoModal@CDialog@@UAEHXZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int CDialog_DoModal(CDialog* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?OnInitDialog@CDialog@@UAEHXZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int CDialog_OnInitDialog(CDialog* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?OnOK@CDialog@@MAEXXZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void CDialog_OnOK(CDialog* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?OnCancel@CDialog@@MAEXXZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void CDialog_OnCancel(CDialog* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?getFile@ComponentLibrary@@QBEPAVHDFileName@@ABV2@@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe HDFileName* ComponentLibrary_getFile(ComponentLibrary* p0, HDFileName* p1);

	[DllImport("PropertiesModule.dll", EntryPoint = "?componentLibraryManagementDescription@ComponentLibrary@@QBE?AVRWWString@@W4SaveAsVersion@1@@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe RWWString* ComponentLibrary_componentLibraryManagementDescription(ComponentLibrary* p0, RWWString* p1, char* p2, char* p3);

	[DllImport("PropertiesModule.dll", EntryPoint = "?isLibraryModified@ComponentLibrary@@QBE_NPB_W_N@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool ComponentLibrary_isLibraryModified(ComponentLibrary* p0, char* p1, [MarshalAs(UnmanagedType.U1)] bool p2);

	[DllImport("PropertiesModule.dll", EntryPoint = "?getListCount@ComponentLibrary@@QBEHHPB_W@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int ComponentLibrary_getListCount(ComponentLibrary* p0, char* p1, int p2);

	[DllImport("PropertiesModule.dll", EntryPoint = "?equalCase@RWWString@@QBE_NABV1@@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool RWWString_equalCase(ComponentLibrary* p0, char* p1, char* p2);

	[DllImport("PropertiesModule.dll", EntryPoint = "?setLibraryFileName@ComponentLibrary@@QAEXPB_W@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ComponentLibrary_setLibraryFileName(ComponentLibrary* p0, char* p1);

	[DllImport("PropertiesModule.dll", EntryPoint = "?save@ComponentLibrary@@QAEXW4SaveAsVersion@1@@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ComponentLibrary_save(ComponentLibrary* p0, ComponentLibrary.SaveAsVersion p1);

	[DllImport("PropertiesModule.dll", EntryPoint = "?saveComponents@ComponentLibrary@@QAEXXZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ComponentLibrary_saveComponents(ComponentLibrary* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool ShowVarDlg(CWnd* p0, HDFileName* p1, CompType p2, char* p3, VariableEditing.EditMode p4, FormProc p5, [MarshalAs(UnmanagedType.U1)] bool p6, bool* p7, CVarSheet** p8, ushort p9, [MarshalAs(UnmanagedType.U1)] bool p10, HWND__* p11, VarHint* p12);

	[DllImport("RPCRT4.dll", EntryPoint = "RpcStringFreeW", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int RpcStringFreeW(ushort** p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "__CxxExceptionFilter", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

	[DllImport("PropertiesModule.dll", EntryPoint = "__CxxRegisterExceptionObject", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void __CxxRegisterExceptionObject(void* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?InitTableEntry@CRuntimeClass@@SCPAU1@PBDQAU1@PAUCArchiveObjectTableEntry@@H@Z", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe CRuntimeClass* CRuntimeClass_InitTableEntry();

	[DllImport("PropertiesModule.dll", EntryPoint = "??0CPropertySheet@@QAE@PB_WPAVCWnd@@I@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe CPropertySheet* CPropertySheet_ctor(CPropertySheet* p0, char* p1, CWnd* p2, uint p3);

	[DllImport("PropertiesModule.dll", EntryPoint = "?GetActivePage@CPropertySheet@@QBEPAVCPropertyPage@@XZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe CPropertyPage* CPropertySheet_GetActivePage(CPropertySheet* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?GetPageIndex@CPropertySheet@@QBEHPAVCPropertyPage@@@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int CPropertySheet_GetPageIndex(CPropertySheet* p0, CPropertyPage* p1);

	[DllImport("PropertiesModule.dll", EntryPoint = "?OnCancel@CPropertySheet@@MAEXXZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void CPropertySheet_AddPage(CPropertySheet* p0, CPropertyPage* p1);

	[DllImport("PropertiesModule.dll", EntryPoint = "?OnInitDialog@CPropertySheet@@UAEHXZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void CPropertySheet_EndDialog(CPropertySheet* p0, int p1);

	[DllImport("PropertiesModule.dll", EntryPoint = "?OnOK@CPropertySheet@@MAEXXZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void CPropertySheet_OnOK(CPropertySheet* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?PreTranslateMessage@CPropertySheet@@UAEHPAUtagMSG@@@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int CPropertySheet_PreTranslateMessage(CPropertySheet* p0, tagMSG* p1);

	[DllImport("PropertiesModule.dll", EntryPoint = "?QueryDragIcon@CPropertySheet@@UAEPAXXZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int CPropertySheet_QueryDragIcon(CPropertySheet* p0, uint p1, int p2);

	[DllImport("PropertiesModule.dll", EntryPoint = "?OnSysCommand@CPropertySheet@@MAEXIJ@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void CPropertySheet_OnSysCommand(CPropertySheet* p0, uint p1, int p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool CanEditItemCompLibs(CWnd* p0, HDFileName* p1, [MarshalAs(UnmanagedType.U1)] bool p2, ushort p3, int* p4, int* p5);

	[DllImport("PropertiesModule.dll", EntryPoint = "?clear@HDFileName@@QAEAATHDFileName@@ABU2@@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe HDFileName* HDFileName_clear(HDFileName* p0, char* p1);

	[DllImport("PropertiesModule.dll", EntryPoint = "?clear@HDFileName@@QAEAATHDFileName@@XZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe HDFileName* HDFileName_clear(HDFileName* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?clear@HDFileName@@QAEXXZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void HDFileName_clear_void(HDFileName* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?fileName@HDFileName@@QBE?AVRWWString@@XZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe RWWString* HDFileName_fileName(HDFileName* p0, RWWString* p1);

	[DllImport("PropertiesModule.dll", EntryPoint = "?isPaletteFile@HDFileName@@QBE?AVRWWString@@XZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe RWWString* HDFileName_isPaletteFile(HDFileName* p0, RWWString* p1);

	[DllImport("PropertiesModule.dll", EntryPoint = "?isPrevLibFile@HDFileName@@QBE?AVRWWString@@XZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe RWWString* HDFileName_isPrevLibFile(HDFileName* p0, RWWString* p1);

	[DllImport("PropertiesModule.dll", EntryPoint = "?parent@HDFileName@@QBE?AVRWWString@@XZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe RWWString* HDFileName_parent(HDFileName* p0, RWWString* p1);

	[DllImport("PropertiesModule.dll", EntryPoint = "?removePaletteFile@HDFileName@@QAEXPB_W@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void HDFileName_removePaletteFile(HDFileName* p0, char* p1);

	[DllImport("PropertiesModule.dll", EntryPoint = "?setFileName@HDFileName@@QAEXPDH@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void HDFileName_setFileName(HDFileName* p0, char* p1);

	[DllImport("PropertiesModule.dll", EntryPoint = "?setPaletteFile@HDFileName@@QAEXPB_W@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void HDFileName_setPaletteFile(HDFileName* p0, char* p1);

	[DllImport("PropertiesModule.dll", EntryPoint = "?size@HDFileName@@QBEIXZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int HDFileName_size(HDFileName* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?AddString@CComboBox@@QAEHPB_W@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void CComboBox_AddString(CComboBox* p0, int p1, ATL.CStringT* p2);

	[DllImport("PropertiesModule.dll", EntryPoint = "?ResetContent@CComboBox@@QAEHXZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void CComboBox_ResetContent(CComboBox* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe CHDBitmapButton* CHDBitmapButton_ctor(CHDBitmapButton* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void anm(CHDBitmapButton* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int ann(CHDBitmapButton* p0, uint p1, [MarshalAs(UnmanagedType.U1)] bool p2);

	[DllImport("PropertiesModule.dll", EntryPoint = "?AfxMessageBox@@YAHIII@Z", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int AfxMessageBox(char* p0, uint p1, uint p2);

	[DllImport("USER32.dll", EntryPoint = "SetWindowPos", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int SetWindowPos(HWND__* p0, HWND__* p1, int p2, int p3, int p4, int p5, uint p6);

	[DllImport("PropertiesModule.dll", EntryPoint = "?DDX_Control@@YGXPAVCDataExchange@@HAAVCWnd@@@Z", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void DDX_Control(CDataExchange* p0, int p1, CWnd* p2);

	[DllImport("PropertiesModule.dll", EntryPoint = "__CxxRegisterExceptionObject", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int __CxxRegisterExceptionObject(void* p0, void* p1);

	[DllImport("PropertiesModule.dll", EntryPoint = "?searchForString@@YA?AVRWWString@@ABV1@D@Z", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int searchForString(RWWString* p0, char* p1);

	[DllImport("PropertiesModule.dll", EntryPoint = "?GetFileExt@@YAPADW4FileType@@@Z", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe char* GetFileExt(FileType p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?getComponentFileConversionErrorsAndWarnings@@YAXPBVComponentLibrary@@W4SaveAsVersion@1@AAVRWWString@@1@Z", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void GetComponentFileConversionErrorsAndWarnings(ComponentLibrary* p0, ComponentLibrary.SaveAsVersion p1, RWWString* p2, RWWString* p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool CreateNewVar(CWnd* p0, CDesktopCompLibAccessor* p1, CompType p2, CompType* p3, FormProc p4, HWND__* p5, ushort p6);

	[DllImport("USER32.dll", EntryPoint = "IsWindow", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int IsWindow(HWND__* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?OnPaint@CButton@@UAEXXZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void CButton_OnPaint(CButton* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?ResourceMessageBox@@YAHPAVCWnd@@PB_WI@Z", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int ResourceMessageBox(CWnd* p0, char* p1, uint p2);

	[DllImport("PropertiesModule.dll", EntryPoint = "?ResourceMessageBox@@YAHPAVCWnd@@III@Z", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int ResourceMessageBox(CWnd* p0, uint p1, uint p2);

	/// <summary>
	/// CComponentFilePropsMultPage_RestoreComboSelection uses this with message numbers 334 and 327
	/// against the combo handle stored at page+1800+32.
	/// </summary>
	[DllImport("USER32.dll", EntryPoint = "SendMessageW", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int SendMessageW(HWND__* p0, uint p1, uint p2, int p3);

	[DllImport("PropertiesModule.dll", EntryPoint = "?GetHDRegBool@@YA_NPB_W0_N@Z", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool GetHDRegBool(char* p0, char* p1, [MarshalAs(UnmanagedType.U1)] bool p2);

	[DllImport("PropertiesModule.dll", EntryPoint = "??0CCmpFileWarningDlg@@QAE@PB_WPAVCWnd@@@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe CCmpFileWarningDlg* CCmpFileWarningDlg_ctor(CCmpFileWarningDlg* p0, char* p1, CWnd* p2);

	[DllImport("PropertiesModule.dll", EntryPoint = "?GetOFNW@CFileDialog@@QBEPAUtagOFNW@@XZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe tagOFNW* CFileDialog_GetOFNW(CFileDialog* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?GetPathName@CFileDialog@@QBE?AVRWTValue@@XZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe ATL.CStringT* CFileDialog_GetPathName(CFileDialog* p0, ATL.CStringT* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe CDontWarnAgainMsgBox* CDontWarnAgainMsgBox_ctor(CDontWarnAgainMsgBox* p0, CWnd* p1, uint p2);

	/// <summary>
	/// Returns a search handle for the pattern in p0 and fills p1 with the first match.
	/// FindNextFileW continues the same search with that handle, and FindClose must release it when
	/// the search ends.
	/// </summary>
	[DllImport("KERNEL32.dll", EntryPoint = "FindFirstFileW", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* FindFirstFileW(char* p0, _WIN32_FIND_DATAW* p1);

	[DllImport("PropertiesModule.dll", EntryPoint = "??4exception@std@@QAEAAV01@ABV01@@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.exception* exception_assign(std.exception* p0, std.exception* p1);

	[DllImport("PropertiesModule.dll", EntryPoint = "??1exception@std@@UAE@XZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void exception_dtor(std.exception* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?DDX_Check@@YGXPAVCDataExchange@@HAAH@Z", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void DDX_Check(CDataExchange* p0, int p1, int* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void CComboBoxCS_dtor(CComboBoxCS* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?chop@RWWString@@QAE?AV1@H@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe RWWString* RWWString_chop(RWWString* p0, char* p1);

	[DllImport("PropertiesModule.dll", EntryPoint = "?clear@RWWString@@QAEAATRWWString@@W4caseCompare@@@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe RWWString* RWWString_chop(RWWString* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?clear@RWWString@@QAEXW4caseCompare@@@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void RWWString_clear(RWWString* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?data@RWWString@@QBEPB_WXZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe RWWString* RWWString_data(RWWString* p0, char* p1);

	[DllImport("PropertiesModule.dll", EntryPoint = "?compareTo@RWWString@@QBEHABV1@W4caseCompare@@@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int RWWString_compareTo(RWWString* p0, RWWString* p1, RWWString.caseCompare p2);

	[DllImport("PropertiesModule.dll", EntryPoint = "?compareTo@RWWString@@QBEHPB_WW4caseCompare@@@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int RWWString_compareTo(RWWString* p0, char* p1, RWWString.caseCompare p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe CCmpComboBox* CCmpComboBox_ctor(CCmpComboBox* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int aoc(CCmpComboBox* p0, ComponentLibrary* p1, CompType p2, ATL.CStringT* p3);

	[DllImport("PropertiesModule.dll", EntryPoint = "?getHDStringTable@CCEPrefsShared@@SAPAUHDStringTable@@XZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe HDStringTable* CCEPrefsShared_getHDStringTable(HDStringTable* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?size@HDStringTable@@QBEIXZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe uint HDStringTable_size(HDStringTable* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?Preallocate@?$CSimpleStringT@_W$0A@@ATL@@QAEXH@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void CSimpleStringT_Preallocate(ATL.CSimpleStringT* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?GetBuffer@?$CStringT@_WV?$StrTraitMFC_DLL@_WV?$ChTraitsCRT@_W@ATL@@U?$CRuntimeClassTraits@_W@ATL@@@ATL@@@ATL@@QAEPA_WXZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe ATL.CStringT* String_Concat(ATL.CStringT* p0, sbyte* p1);

	[DllImport("PropertiesModule.dll", EntryPoint = "?DDV_MaxChars@@YGXPAVCDataExchange@@AAVRWTValue@@H@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int DDV_MaxChars(CWnd* p0, int p1, ATL.CStringT* p2);

	[DllImport("PropertiesModule.dll", EntryPoint = "?SetDlgItemText@CWnd@@QAEXHPB_W@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void CWnd_SetDlgItemText(CWnd* p0, int p1, char* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe CCEPrefsVerifyDlg* CCEPrefsVerifyDlg_ctor(CCEPrefsVerifyDlg* p0, CStringList* p1, CWnd* p2);

	[DllImport("PropertiesModule.dll", EntryPoint = "_itow", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe char* _itow(int p0, char* p1, int p2);

	/// <summary>
	/// AfxGetApp reads the int at offset 4 of the returned module state and uses it as the
	/// application pointer.
	/// </summary>
	[DllImport("PropertiesModule.dll", EntryPoint = "?AfxGetModuleState@@YAPAVAFX_MODULE_STATE@@XZ", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe AFX_MODULE_STATE* AfxGetModuleState();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aoj(char* p0, ATL.CStringT* p1, CWnd* p2);

	[DllImport("PropertiesModule.dll", EntryPoint = "?free@HDStringTable@@QAEXXZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void HDStringTable_free(HDStringTable* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?operator[]@HDStringTable@@QAEAAV?$StrAsEI@VRWTValue@@@@I_N@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe RWWString* HDStringTable_At(HDStringTable* p0, RWWString* p1, int p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe CCEPrefsShared* CCEPrefsShared_ctor(CCEPrefsShared* p0, CStringList* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aon(CCEPrefsShared* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool aoo(CCEPrefsShared* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aop(CCEPrefsShared* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aoq(CCEPrefsShared* p0, ComponentLibrary.SaveAsVersion p1, ATL.CStringT* p2, ATL.CStringT* p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool aor(CCEPrefsShared* p0, CCEPrefsShared.SharedPrefType p1, bool* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool aos(CCEPrefsShared* p0, CCEPrefsShared.SharedPrefType p1, int* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool aot(CCEPrefsShared* p0, CCEPrefsShared.SharedPrefType p1, ATL.CStringT* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aou(CCEPrefsShared* p0, CCEPrefsShared.SharedPrefType p1, [MarshalAs(UnmanagedType.U1)] bool p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aov(CCEPrefsShared* p0, CCEPrefsShared.SharedPrefType p1, int p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aow(CCEPrefsShared* p0, CCEPrefsShared.SharedPrefType p1, char* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void aox(CCEPrefsShared* p0, HDStringTable* p1);

	/// <summary>
	/// C runtime parse of a wide string to an int. It returns 0 when the text does not start with a
	/// number, so 0 cannot tell "0" apart from bad input.
	/// </summary>
	[DllImport("PropertiesModule.dll", EntryPoint = "_wtoi", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int _wtoi(char* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?OnFinalRelease@CCmdTarget@@UAEXXZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void CCmdTarget_OnFinalRelease(CCmdTarget* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "?PreSubclassWindow@CHSCheckListBox@@MAEXXZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void CHSCheckListBox_PreSubclassWindow(CCmdTarget* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void apa(CHSCheckListBox* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* _getFiberPtrId();

	[DllImport("PropertiesModule.dll", EntryPoint = "_amsg_exit", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void _amsg_exit(int p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void __security_init_cookie();

	[DllImport("KERNEL32.dll", EntryPoint = "Sleep", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void Sleep(uint p0);

	/// <summary>
	/// UninitializeDefaultDomainCallback calls this only when
	/// DefaultDomain_InitializedNativeFromCCTOR is set, then clears that flag.
	/// </summary>
	[DllImport("PropertiesModule.dll", EntryPoint = "_cexit", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void _cexit();

	[DllImport("PropertiesModule.dll", EntryPoint = "__FrameUnwindFilter", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

	[DllImport("PropertiesModule.dll", EntryPoint = "terminate", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void terminate();

	/// <summary>
	/// Accepts a native object pointer and does nothing with it.
	/// </summary>
	internal static unsafe void abh(CObject* obj)
	{
	}

	/// <summary>
	/// Passes a function pointer to GlobalExitDestructor to _atexit_m and discards the int it
	/// returns.
	/// </summary>
	internal static unsafe void RegisterGlobalExitDestructor()
	{
		_atexit_m(&GlobalExitDestructor);
	}

	/// <summary>
	/// A plain pointer cast in unsafe C# does not move the address. The combo-box base destructor
	/// therefore treats the CComboBoxCS part as starting at the same address as the CCmpComboBox.
	/// </summary>
	internal static unsafe void CCmpComboBox_dtor(CCmpComboBox* comboBox)
	{
		CComboBoxCS_dtor((CComboBoxCS*)comboBox);
	}

	/// <summary>
	/// Calls the InitTableEntry import with no arguments and passes its CRuntimeClass pointer
	/// straight back.
	/// </summary>
	internal static unsafe CRuntimeClass* abz()
	{
		return CRuntimeClass_InitTableEntry();
	}

	/// <summary>
	/// Registers the six pages embedded in the sheet, then edits flags. The int at sheet+120 gets
	/// bit 128 set and bit 512 cleared (-513 is the complement of 512), so a value of 0x2A8 ends as
	/// 0xA8. Each page's structure from CPropertyPage_GetPSP gets bit 32 cleared in its int at +4,
	/// because -33 is the complement of 32. These edits follow all AddPage calls and come before
	/// ack and the page refresh.
	/// </summary>
	internal static unsafe void CComponentFileProperties_AddPages(CComponentFileProperties* sheet)
	{
		// The pages sit 1968 bytes apart, starting at sheet+868. After each AddPage, the sheet's
		// address is written as an int into that page's field at +1964, so each page holds a
		// pointer back to its sheet.
		CPropertySheet_AddPage((CPropertySheet*)sheet, (CPropertyPage*)((nint)sheet + 868));
		*(int*)((nint)sheet + 868 + 1964) = (int)sheet;
		CPropertySheet_AddPage((CPropertySheet*)sheet, (CPropertyPage*)((nint)sheet + 2836));
		*(int*)((nint)sheet + 2836 + 1964) = (int)sheet;
		CPropertySheet_AddPage((CPropertySheet*)sheet, (CPropertyPage*)((nint)sheet + 4804));
		*(int*)((nint)sheet + 4804 + 1964) = (int)sheet;
		CPropertySheet_AddPage((CPropertySheet*)sheet, (CPropertyPage*)((nint)sheet + 6772));
		*(int*)((nint)sheet + 6772 + 1964) = (int)sheet;
		CPropertySheet_AddPage((CPropertySheet*)sheet, (CPropertyPage*)((nint)sheet + 8740));
		*(int*)((nint)sheet + 8740 + 1964) = (int)sheet;
		// The sixth page is at 868 + 5 × 1968 = 10708. The two extra controls handled by
		// CComponentFileProperties_ShowExtraControls follow it, at 12688 and 12804.
		CPropertySheet_AddPage((CPropertySheet*)sheet, (CPropertyPage*)((nint)sheet + 10708));
		*(int*)((nint)sheet + 10708 + 1964) = (int)sheet;
		*(int*)((nint)sheet + 120) = *(int*)((nint)sheet + 120) | 128;
		*(int*)((nint)sheet + 120) = *(int*)((nint)sheet + 120) & -513;
		*(int*)((nint)CPropertyPage_GetPSP((CPropertyPage*)((nint)sheet + 868)) + 4) &= -33;
		*(int*)((nint)CPropertyPage_GetPSP((CPropertyPage*)((nint)sheet + 2836)) + 4) &= -33;
		*(int*)((nint)CPropertyPage_GetPSP((CPropertyPage*)((nint)sheet + 4804)) + 4) &= -33;
		*(int*)((nint)CPropertyPage_GetPSP((CPropertyPage*)((nint)sheet + 6772)) + 4) &= -33;
		*(int*)((nint)CPropertyPage_GetPSP((CPropertyPage*)((nint)sheet + 8740)) + 4) &= -33;
		*(int*)((nint)CPropertyPage_GetPSP((CPropertyPage*)((nint)sheet + 10708)) + 4) &= -33;
		// ack runs before CComponentFileProperties_RefreshPages, which refreshes every page.
		ack(sheet);
		CComponentFileProperties_RefreshPages(sheet);
	}

	/// <summary>
	/// Refreshes each page through CComponentFilePropertiesPage_Refresh, then calls CWnd_UpdateData with 0
	/// only when the page window handle at +32 exists. Pages that are not yet created get only the
	/// CComponentFilePropertiesPage_Refresh step.
	/// </summary>
	internal static unsafe void CComponentFileProperties_RefreshPages(CComponentFileProperties* sheet)
	{
		// These six offsets must match the layout written by CComponentFileProperties_AddPages. A
		// page is refreshed first and only then has CWnd_UpdateData applied, so the update sees
		// the refreshed data.
		CComponentFilePropertiesPage_Refresh((CComponentFilePropertiesPage*)((nint)sheet + 868));
		if (*(int*)((nint)sheet + 868 + 32) != 0)
		{
			CWnd_UpdateData((CWnd*)((nint)sheet + 868), 0);
		}
		CComponentFilePropertiesPage_Refresh((CComponentFilePropertiesPage*)((nint)sheet + 2836));
		if (*(int*)((nint)sheet + 2836 + 32) != 0)
		{
			CWnd_UpdateData((CWnd*)((nint)sheet + 2836), 0);
		}
		CComponentFilePropertiesPage_Refresh((CComponentFilePropertiesPage*)((nint)sheet + 4804));
		if (*(int*)((nint)sheet + 4804 + 32) != 0)
		{
			CWnd_UpdateData((CWnd*)((nint)sheet + 4804), 0);
		}
		CComponentFilePropertiesPage_Refresh((CComponentFilePropertiesPage*)((nint)sheet + 6772));
		if (*(int*)((nint)sheet + 6772 + 32) != 0)
		{
			CWnd_UpdateData((CWnd*)((nint)sheet + 6772), 0);
		}
		CComponentFilePropertiesPage_Refresh((CComponentFilePropertiesPage*)((nint)sheet + 8740));
		if (*(int*)((nint)sheet + 8740 + 32) != 0)
		{
			CWnd_UpdateData((CWnd*)((nint)sheet + 8740), 0);
		}
		CComponentFilePropertiesPage_Refresh((CComponentFilePropertiesPage*)((nint)sheet + 10708));
		if (*(int*)((nint)sheet + 10708 + 32) != 0)
		{
			CWnd_UpdateData((CWnd*)((nint)sheet + 10708), 0);
		}
	}

	/// <summary>
	/// Toggles two controls at sheet+12688 and sheet+12804, which are 116 bytes apart. A control
	/// whose handle at +32 is 0 has no window yet and is skipped. When bShow is true, each control
	/// gets 5 for CWnd_ShowWindow and 1 for CWnd_EnableWindow; when it is false it gets 0 for both,
	/// so a hidden control is also disabled.
	/// </summary>
	internal static unsafe void CComponentFileProperties_ShowExtraControls(CComponentFileProperties* sheet, [MarshalAs(UnmanagedType.U1)] bool bShow)
	{
		if (*(int*)((nint)sheet + 12688 + 32) != 0)
		{
			CWnd_ShowWindow((CWnd*)((nint)sheet + 12688), bShow ? 5 : 0);
			CWnd_EnableWindow((CWnd*)((nint)sheet + 12688), bShow ? 1 : 0);
		}
		if (*(int*)((nint)sheet + 12804 + 32) != 0)
		{
			CWnd_ShowWindow((CWnd*)((nint)sheet + 12804), bShow ? 5 : 0);
			CWnd_EnableWindow((CWnd*)((nint)sheet + 12804), bShow ? 1 : 0);
		}
	}

	/// <summary>
	/// The sheet pointer here is taken to sit 212 bytes into the object, so subtracting 212
	/// recovers the base that the AddPages offsets use. For example, the first page is at sheet -
	/// 212 + 868, which is sheet + 656. aep then runs once for each of the six pages, in page
	/// order.
	/// </summary>
	internal static unsafe void acl(CComponentFileProperties* sheet, char* compFile)
	{
		aep((CComponentFilePropertiesPage*)((nint)sheet - 212 + 868));
		aep((CComponentFilePropertiesPage*)((nint)sheet - 212 + 2836));
		aep((CComponentFilePropertiesPage*)((nint)sheet - 212 + 4804));
		aep((CComponentFilePropertiesPage*)((nint)sheet - 212 + 6772));
		aep((CComponentFilePropertiesPage*)((nint)sheet - 212 + 8740));
		aep((CComponentFilePropertiesPage*)((nint)sheet - 212 + 10708));
	}

	/// <summary>
	/// Reads the int at sheet+192 as a CWnd pointer and enables that window with 1 before the base
	/// EndDialog runs. CComponentFilePropsMult_EndDialog uses the same +192 field.
	/// </summary>
	internal static unsafe void CComponentFileProperties_EndDialog(CComponentFileProperties* sheet, int nRet)
	{
		CWnd_EnableWindow((CWnd*)(*(int*)((nint)sheet + 192)), 1);
		CPropertySheet_EndDialog((CPropertySheet*)sheet, nRet);
	}

	/// <summary>
	/// In the Win32 MSG layout, with 4-byte fields, +4 is the message number and +8 is wParam. When
	/// they are 257 and 112, the sheet shows the active page's help and returns 1, so the base
	/// PreTranslateMessage never sees that message. Any other message goes to the base, and its
	/// result is returned.
	/// </summary>
	internal static unsafe int CComponentFileProperties_PreTranslateMessage(CComponentFileProperties* sheet, tagMSG* pMsg)
	{
		int result;
		if (*(int*)((nint)pMsg + 4) == 257 && *(int*)((nint)pMsg + 8) == 112)
		{
			CComponentFileProperties_ShowPageHelp(sheet);
			result = 1;
		}
		else
		{
			result = CPropertySheet_PreTranslateMessage((CPropertySheet*)sheet, pMsg);
		}
		return result;
	}

	/// <summary>
	/// Returns the class's static message map and does not read the sheet argument.
	/// </summary>
	internal static unsafe AFX_MSGMAP* CComponentFileProperties_GetMessageMap(CComponentFileProperties* sheet)
	{
		return CComponentFileProperties_GetThisMessageMap();
	}

	/// <summary>
	/// The low four bits of nID are masked off before the compare. For example, 61826 &amp; 0xFFF0
	/// gives 61824, which routes to page help; any other command goes to the base OnSysCommand.
	/// </summary>
	internal static unsafe void CComponentFileProperties_OnSysCommand(CComponentFileProperties* sheet, uint nID, int lParam)
	{
		if ((nID & 0xFFF0) == 61824)
		{
			CComponentFileProperties_ShowPageHelp(sheet);
		}
		else
		{
			CPropertySheet_OnSysCommand((CPropertySheet*)sheet, nID, lParam);
		}
	}

	/// <summary>
	/// Forwards the sheet unchanged to ada.
	/// </summary>
	internal static unsafe void act(CComponentFileProperties* sheet)
	{
		ada(sheet);
	}

	internal static unsafe int CComponentFileProperties_QueryDragIcon(CComponentFileProperties* sheet, uint wParam, int lParam)
	{
		return CPropertySheet_QueryDragIcon((CPropertySheet*)sheet, wParam, lParam);
	}

	/// <summary>
	/// Offset 6772 is page index 3 (868 + 3 × 1968), the fourth page.
	/// CComponentFilePropertiesPage_Enable receives true here and false in
	/// CComponentFileProperties_DisableFourthPage.
	/// </summary>
	internal static unsafe void CComponentFileProperties_EnableFourthPage(CComponentFileProperties* sheet)
	{
		CComponentFilePropertiesPage_Enable((CComponentFilePropertiesPage*)((nint)sheet + 6772), true);
	}

	internal static unsafe void CComponentFileProperties_DisableFourthPage(CComponentFileProperties* sheet)
	{
		CComponentFilePropertiesPage_Enable((CComponentFilePropertiesPage*)((nint)sheet + 6772), false);
	}

	/// <summary>
	/// The help id of -1 from CComponentFileProperties_GetHelpId is passed on unchanged when the active
	/// page is not one of the six.
	/// </summary>
	internal static unsafe void CComponentFileProperties_ShowPageHelp(CComponentFileProperties* sheet)
	{
		// The active page comes from CPropertySheet_GetActivePage and is matched by address in
		// CComponentFileProperties_GetHelpId.
		int helpId = CComponentFileProperties_GetHelpId(sheet, CPropertySheet_GetActivePage((CPropertySheet*)sheet));
		ShowHelp((CWnd*)sheet, helpId);
	}

	/// <summary>
	/// Turns the active page's address into a help id by its position: the first page at +868 gives
	/// 55, and each later page adds 1. For example, a page at sheet+4804 is index 2 and gives 57. A
	/// null or foreign pointer matches no page and gives -1.
	/// </summary>
	internal static unsafe int CComponentFileProperties_GetHelpId(CComponentFileProperties* sheet, CPropertyPage* activePage)
	{
		int result;
		if ((nint)activePage == (nint)sheet + 868)
		{
			result = 55;
		}
		else if ((nint)activePage == (nint)sheet + 2836)
		{
			result = 56;
		}
		else if ((nint)activePage == (nint)sheet + 4804)
		{
			result = 57;
		}
		else if ((nint)activePage == (nint)sheet + 6772)
		{
			result = 58;
		}
		else if ((nint)activePage == (nint)sheet + 8740)
		{
			result = 59;
		}
		else if ((nint)activePage == (nint)sheet + 10708)
		{
			result = 60;
		}
		else
		{
			result = -1;
		}
		return result;
	}

	/// <summary>
	/// Uses the same message 257 and wParam 112 test as the sheet, but shows help for this page
	/// alone. It returns 1 when handled and otherwise returns the base CPropertyPage result.
	/// </summary>
	internal static unsafe int CComponentFilePropertiesPage_PreTranslateMessage(CComponentFilePropertiesPage* page, tagMSG* pMsg)
	{
		int result;
		if (*(int*)((nint)pMsg + 4) == 257 && *(int*)((nint)pMsg + 8) == 112)
		{
			CComponentFilePropertiesPage_ShowHelp(page);
			result = 1;
		}
		else
		{
			result = CPropertyPage_PreTranslateMessage((CPropertyPage*)page, pMsg);
		}
		return result;
	}

	/// <summary>
	/// Chooses the help id from the page's id stored at +1944. 107 gives 55 and 10961 gives 57;
	/// other ids are offset from 10962, so 10962 gives 59, 10964 gives 60, 10967 gives 56 and 10968
	/// gives 58. For example, 10967 - 10962 = 5, which selects 56. Any other id leaves -1, and no
	/// help is shown; this differs from the sheet path, which passes -1 on.
	/// </summary>
	internal static unsafe void CComponentFilePropertiesPage_ShowHelp(CComponentFilePropertiesPage* page)
	{
		int helpId = -1;
		switch (*(int*)((nint)page + 1944))
		{
		case 107:
			helpId = 55;
			break;
		case 10961:
			helpId = 57;
			break;
		default:
			switch (*(int*)((nint)page + 1944) - 10962)
			{
			case 0:
				helpId = 59;
				break;
			case 5:
				helpId = 56;
				break;
			case 6:
				helpId = 58;
				break;
			case 2:
				helpId = 60;
				break;
			}
			break;
		}
		if (helpId != -1)
		{
			ShowHelp((CWnd*)page, helpId);
		}
	}

	/// <summary>
	/// Picks the controls to bind from the page id at +1944. Most values live in a block whose
	/// address is the int at page+1940, so a control id is tied to block+offset. For example, on
	/// page 107, control 10745 exchanges its text with the string at block+4. Control objects at
	/// page+928, +1684 and +172 belong to the page itself, not to the block.
	/// </summary>
	internal static unsafe void CComponentFilePropertiesPage_DoDataExchange(CComponentFilePropertiesPage* page, CDataExchange* pDX)
	{
		switch (*(int*)((nint)page + 1944))
		{
		// Page 107 uses block fields 4 to 252. Controls 11138 and 10847 are attached as control
		// objects at block+12 and block+132, and each control's text goes to block+128 and
		// block+248, 116 bytes after its object.
		case 107:
			DDX_Text(pDX, 10745, (ATL.CStringT*)(*(int*)((nint)page + 1940) + 4));
			DDX_Text(pDX, 10848, (ATL.CStringT*)(*(int*)((nint)page + 1940) + 8));
			// The control object is attached before its text is exchanged for the same id 11138.
			// From block+12 to block+128 is 116 bytes, the same span as the other control objects
			// in these pages.
			DDX_Control(pDX, 11138, (CWnd*)(*(int*)((nint)page + 1940) + 12));
			DDX_Text(pDX, 11138, (ATL.CStringT*)(*(int*)((nint)page + 1940) + 128));
			DDX_Control(pDX, 10847, (CWnd*)(*(int*)((nint)page + 1940) + 132));
			DDX_Text(pDX, 10847, (ATL.CStringT*)(*(int*)((nint)page + 1940) + 248));
			DDX_Text(pDX, 11118, (ATL.CStringT*)(*(int*)((nint)page + 1940) + 252));
			break;
		// Page 10961 uses block fields 316 to 488, a mix of text and check values. Control 11098
		// binds to the page's own object at page+928.
		case 10961:
			DDX_Text(pDX, 10794, (ATL.CStringT*)(*(int*)((nint)page + 1940) + 316));
			DDX_Check(pDX, 10802, (int*)(*(int*)((nint)page + 1940) + 320));
			DDX_Check(pDX, 10798, (int*)(*(int*)((nint)page + 1940) + 324));
			DDX_Check(pDX, 10806, (int*)(*(int*)((nint)page + 1940) + 328));
			// Offset 332 is skipped here: the check for 10806 is at +328 and the one for 11020 is
			// at +336.
			DDX_Check(pDX, 11020, (int*)(*(int*)((nint)page + 1940) + 336));
			DDX_Check(pDX, 10996, (int*)(*(int*)((nint)page + 1940) + 340));
			DDX_Check(pDX, 10997, (int*)(*(int*)((nint)page + 1940) + 344));
			DDX_Check(pDX, 10982, (int*)(*(int*)((nint)page + 1940) + 348));
			DDX_Control(pDX, 10823, (CWnd*)(*(int*)((nint)page + 1940) + 352));
			DDX_Text(pDX, 10823, (ATL.CStringT*)(*(int*)((nint)page + 1940) + 468));
			DDX_Text(pDX, 11115, (ATL.CStringT*)(*(int*)((nint)page + 1940) + 472));
			DDX_Control(pDX, 11098, (CWnd*)((nint)page + 928));
			DDX_Text(pDX, 11002, (ATL.CStringT*)(*(int*)((nint)page + 1940) + 476));
			DDX_Text(pDX, 11120, (ATL.CStringT*)(*(int*)((nint)page + 1940) + 480));
			DDX_Text(pDX, 11126, (ATL.CStringT*)(*(int*)((nint)page + 1940) + 484));
			DDX_Check(pDX, 11042, (int*)(*(int*)((nint)page + 1940) + 488));
			break;
		default:
			switch (*(int*)((nint)page + 1944) - 10962)
			{
			// Page 10962 binds nine check boxes to block fields 592 to 632. The offsets are not in
			// ascending order: 608 and 624 come after 628.
			case 0:
				DDX_Check(pDX, 10808, (int*)(*(int*)((nint)page + 1940) + 592));
				DDX_Check(pDX, 10988, (int*)(*(int*)((nint)page + 1940) + 596));
				DDX_Check(pDX, 10989, (int*)(*(int*)((nint)page + 1940) + 600));
				DDX_Check(pDX, 10991, (int*)(*(int*)((nint)page + 1940) + 612));
				DDX_Check(pDX, 10992, (int*)(*(int*)((nint)page + 1940) + 616));
				// Control 11042 appears on five of these pages, each time bound to a different
				// block field (488, 628, 312, 588, 648), so each page keeps its own value for that
				// id.
				DDX_Check(pDX, 11042, (int*)(*(int*)((nint)page + 1940) + 628));
				DDX_Check(pDX, 11248, (int*)(*(int*)((nint)page + 1940) + 608));
				DDX_Check(pDX, 11250, (int*)(*(int*)((nint)page + 1940) + 624));
				DDX_Check(pDX, 11282, (int*)(*(int*)((nint)page + 1940) + 632));
				break;
			// Page 10967 uses block fields 272 to 312. The text of control 11140 is in block+280,
			// and its control object is the page's own field at +1684, which
			// CComponentFilePropertiesPage_OnVarNameChanged relies on.
			case 5:
				DDX_Check(pDX, 11095, (int*)(*(int*)((nint)page + 1940) + 276));
				// Here the text is exchanged before the control object is attached. This is the
				// reverse of the order used for 11138 and 10847 on page 107.
				DDX_Text(pDX, 11140, (ATL.CStringT*)(*(int*)((nint)page + 1940) + 280));
				DDX_Control(pDX, 11140, (CWnd*)((nint)page + 1684));
				DDX_Control(pDX, 11097, (CWnd*)((nint)page + 172));
				DDX_Check(pDX, 11019, (int*)(*(int*)((nint)page + 1940) + 272));
				DDX_Check(pDX, 10755, (int*)(*(int*)((nint)page + 1940) + 284));
				DDX_Check(pDX, 11196, (int*)(*(int*)((nint)page + 1940) + 288));
				// The selected index of combo 10955 is exchanged as an int at block+292.
				DDX_CBIndex(pDX, 10955, (int*)(*(int*)((nint)page + 1940) + 292));
				DDX_Check(pDX, 10973, (int*)(*(int*)((nint)page + 1940) + 296));
				DDX_Check(pDX, 10723, (int*)(*(int*)((nint)page + 1940) + 300));
				DDX_Check(pDX, 11276, (int*)(*(int*)((nint)page + 1940) + 304));
				DDX_Text(pDX, 10841, (ATL.CStringT*)(*(int*)((nint)page + 1940) + 308));
				DDX_Check(pDX, 11042, (int*)(*(int*)((nint)page + 1940) + 312));
				break;
			// Page 10968 binds 24 check boxes to block fields 492 to 588. The step from 496 to 504
			// leaves out 500.
			case 6:
				DDX_Check(pDX, 11021, (int*)(*(int*)((nint)page + 1940) + 492));
				DDX_Check(pDX, 11022, (int*)(*(int*)((nint)page + 1940) + 496));
				DDX_Check(pDX, 11024, (int*)(*(int*)((nint)page + 1940) + 504));
				DDX_Check(pDX, 11025, (int*)(*(int*)((nint)page + 1940) + 508));
				DDX_Check(pDX, 11026, (int*)(*(int*)((nint)page + 1940) + 512));
				DDX_Check(pDX, 11027, (int*)(*(int*)((nint)page + 1940) + 516));
				DDX_Check(pDX, 11028, (int*)(*(int*)((nint)page + 1940) + 520));
				DDX_Check(pDX, 11029, (int*)(*(int*)((nint)page + 1940) + 524));
				DDX_Check(pDX, 11030, (int*)(*(int*)((nint)page + 1940) + 528));
				DDX_Check(pDX, 11031, (int*)(*(int*)((nint)page + 1940) + 532));
				DDX_Check(pDX, 11032, (int*)(*(int*)((nint)page + 1940) + 536));
				DDX_Check(pDX, 11033, (int*)(*(int*)((nint)page + 1940) + 540));
				DDX_Check(pDX, 11034, (int*)(*(int*)((nint)page + 1940) + 544));
				DDX_Check(pDX, 11035, (int*)(*(int*)((nint)page + 1940) + 548));
				DDX_Check(pDX, 11036, (int*)(*(int*)((nint)page + 1940) + 552));
				DDX_Check(pDX, 11037, (int*)(*(int*)((nint)page + 1940) + 556));
				DDX_Check(pDX, 11038, (int*)(*(int*)((nint)page + 1940) + 560));
				DDX_Check(pDX, 11039, (int*)(*(int*)((nint)page + 1940) + 564));
				DDX_Check(pDX, 11099, (int*)(*(int*)((nint)page + 1940) + 568));
				DDX_Check(pDX, 11275, (int*)(*(int*)((nint)page + 1940) + 572));
				// Control id 3273 lies far below the other ids on this page; it binds the int at
				// block+576.
				DDX_Check(pDX, 3273, (int*)(*(int*)((nint)page + 1940) + 576));
				DDX_Check(pDX, 11272, (int*)(*(int*)((nint)page + 1940) + 580));
				DDX_Check(pDX, 11273, (int*)(*(int*)((nint)page + 1940) + 584));
				DDX_Check(pDX, 11042, (int*)(*(int*)((nint)page + 1940) + 588));
				break;
			// Page 10964 uses block fields 636 to 648. Its two texts are bound in the order 644
			// then 636.
			case 2:
				DDX_Text(pDX, 10817, (ATL.CStringT*)(*(int*)((nint)page + 1940) + 644));
				DDX_Text(pDX, 10819, (ATL.CStringT*)(*(int*)((nint)page + 1940) + 636));
				DDX_Check(pDX, 10821, (int*)(*(int*)((nint)page + 1940) + 640));
				DDX_Check(pDX, 11042, (int*)(*(int*)((nint)page + 1940) + 648));
				break;
			}
			break;
		}
	}

	/// <summary>
	/// Returns the page class's static message map whatever the page argument is.
	/// </summary>
	internal static unsafe AFX_MSGMAP* CComponentFilePropertiesPage_GetMessageMap(CComponentFilePropertiesPage* page)
	{
		return CComponentFilePropertiesPage_GetThisMessageMap();
	}

	/// <summary>
	/// Takes a page pointer and has an empty body.
	/// </summary>
	internal static unsafe void adr(CComponentFilePropertiesPage* page)
	{
	}

	/// <summary>
	/// Runs the base OnCancel, then CWnd_UpdateData with 0, then aeb. Page 10967 also gets aeo.
	/// Last, the extra sheet controls are shown only when this page's id is 10968, so cancelling
	/// any other page hides and disables them. The method returns 1 whatever the base returned.
	/// </summary>
	internal static unsafe int CComponentFilePropertiesPage_OnCancel(CComponentFilePropertiesPage* page)
	{
		CPropertyPage_OnCancel((CPropertyPage*)page);
		CWnd_UpdateData((CWnd*)page, 0);
		aeb(page);
		if (*(int*)((nint)page + 1944) == 10967)
		{
			aeo(page);
		}
		// The flag depends only on the page id, so page 10968 always shows the controls and every
		// other id hides them.
		bool showExtraControls = *(int*)((nint)page + 1944) == 10968;
		// The window handle at +32 goes through GetParent, and that result goes through the same
		// GetParent export again. The final value is cast to the sheet type.
		CComponentFileProperties* parentSheet = (CComponentFileProperties*)GetParentAsCWnd(GetParent((HWND__*)(*(int*)((nint)page + 32))));
		CComponentFileProperties_ShowExtraControls(parentSheet, showExtraControls);
		return 1;
	}

	/// <summary>
	/// Refreshes the page's data before running CWnd_UpdateData with 0. This is the same two-step
	/// pattern CComponentFileProperties_RefreshPages applies to each page.
	/// </summary>
	internal static unsafe void CComponentFilePropertiesPage_RefreshControls(CComponentFilePropertiesPage* page)
	{
		CComponentFilePropertiesPage_Refresh(page);
		CWnd_UpdateData((CWnd*)page, 0);
	}

	/// <summary>
	/// Runs the base OnSetActive, then CWnd_UpdateData with 1, and returns 1 whatever the base
	/// returned.
	/// </summary>
	internal static unsafe int CComponentFilePropertiesPage_OnSetActive(CComponentFilePropertiesPage* page)
	{
		CPropertyPage_OnSetActive((CPropertyPage*)page);
		CWnd_UpdateData((CWnd*)page, 1);
		return 1;
	}

	/// <summary>
	/// Runs CWnd_UpdateData with 1, then refresh plus CWnd_UpdateData with 0 through
	/// CComponentFilePropertiesPage_RefreshControls, then aeb. aeo runs only on page 10967, and
	/// only when the control at +1684 has a nonzero handle that IsWindow also accepts.
	/// </summary>
	internal static unsafe void aec(CComponentFilePropertiesPage* page)
	{
		CWnd_UpdateData((CWnd*)page, 1);
		CComponentFilePropertiesPage_RefreshControls(page);
		aeb(page);
		// The checks short-circuit left to right, so IsWindow is never called with a zero handle.
		if (*(int*)((nint)page + 1944) == 10967 && *(int*)((nint)page + 1684 + 32) != 0 && IsWindow((HWND__*)(*(int*)((nint)page + 1684 + 32))) != 0)
		{
			aeo(page);
		}
	}

	/// <summary>
	/// Runs CWnd_UpdateData with 1 before adk, so adk runs after that exchange.
	/// </summary>
	internal static unsafe void aed(CComponentFilePropertiesPage* page)
	{
		CWnd_UpdateData((CWnd*)page, 1);
		adk(page);
	}

	/// <summary>
	/// aee, aef, aeg, aeq and aer all forward to aeb with the same page. Each is one more entry
	/// point into the same step.
	/// </summary>
	internal static unsafe void aee(CComponentFilePropertiesPage* page)
	{
		aeb(page);
	}

	internal static unsafe void aef(CComponentFilePropertiesPage* page)
	{
		aeb(page);
	}

	internal static unsafe void aeg(CComponentFilePropertiesPage* page)
	{
		aeb(page);
	}

	internal static unsafe void aeq(CComponentFilePropertiesPage* page)
	{
		aeb(page);
	}

	internal static unsafe void aer(CComponentFilePropertiesPage* page)
	{
		aeb(page);
	}

	/// <summary>
	/// Acts only on page 10967; other pages ignore the new name. CWnd_UpdateData with 1 runs first,
	/// then String_Concat works on the text at block+280 with varName. That text belongs to control
	/// 11140, whose object is at page+1684. The data is pushed back with 0, and aeo runs, only if
	/// that control has a handle, IsWindow accepts it and the window is enabled.
	/// </summary>
	internal static unsafe void CComponentFilePropertiesPage_OnVarNameChanged(CComponentFilePropertiesPage* page, ATL.CStringT* varName)
	{
		if (*(int*)((nint)page + 1944) == 10967)
		{
			CWnd_UpdateData((CWnd*)page, 1);
			String_Concat((ATL.CStringT*)(*(int*)((nint)page + 1940) + 280), varName);
			if (*(int*)((nint)page + 1684 + 32) != 0 && IsWindow((HWND__*)(*(int*)((nint)page + 1684 + 32))) != 0 && IsWindowEnabled((HWND__*)(*(int*)((nint)page + 1684 + 32))) != 0)
			{
				CWnd_UpdateData((CWnd*)page, 0);
				aeo(page);
			}
		}
	}

	/// <summary>
	/// Casts the dialog to its BXFileDialog base without moving the address and runs that base
	/// destructor.
	/// </summary>
	internal static unsafe void CProfessionalFileDlg_dtor(CProfessionalFileDlg* dialog)
	{
		BXFileDialog_dtor((BXFileDialog*)dialog);
	}

	/// <summary>
	/// Unlike the property pages, this dialog keeps its two strings in its own fields at +148 and
	/// +152, not behind a data-block pointer.
	/// </summary>
	internal static unsafe void CCompManFolioPropDlg_DoDataExchange(CCompManFolioPropDlg* dialog, CDataExchange* pDX)
	{
		DDX_Text(pDX, 11005, (ATL.CStringT*)((nint)dialog + 148));
		DDX_Text(pDX, 11122, (ATL.CStringT*)((nint)dialog + 152));
	}

	internal static unsafe AFX_MSGMAP* CCompManFolioPropDlg_GetMessageMap(CCompManFolioPropDlg* dialog)
	{
		return CCompManFolioPropDlg_GetThisMessageMap();
	}

	/// <summary>
	/// Reads the int at offset 4 of the module state returned by AfxGetModuleState and returns it
	/// as the application pointer. The result is only as valid as that state's field.
	/// </summary>
	internal static unsafe CWinApp* AfxGetApp()
	{
		return (CWinApp*)(*(int*)((nint)AfxGetModuleState() + 4));
	}

	/// <summary>
	/// Same as abz: returns the pointer from CRuntimeClass_InitTableEntry with no arguments.
	/// </summary>
	internal static unsafe CRuntimeClass* afk()
	{
		return CRuntimeClass_InitTableEntry();
	}

	/// <summary>
	/// The same six-page setup as CComponentFileProperties_AddPages, using 2172-byte spacing, but without
	/// the back-pointer store.
	/// </summary>
	internal static unsafe void CComponentFilePropsMult_AddPages(CComponentFilePropsMult* sheet)
	{
		// The sixth page is at 668 + 5 × 2172 = 11528. The flag edits that follow are the same as
		// in CComponentFileProperties_AddPages, and no ack step runs before the refresh.
		CPropertySheet_AddPage((CPropertySheet*)sheet, (CPropertyPage*)((nint)sheet + 668));
		CPropertySheet_AddPage((CPropertySheet*)sheet, (CPropertyPage*)((nint)sheet + 2840));
		CPropertySheet_AddPage((CPropertySheet*)sheet, (CPropertyPage*)((nint)sheet + 5012));
		CPropertySheet_AddPage((CPropertySheet*)sheet, (CPropertyPage*)((nint)sheet + 7184));
		CPropertySheet_AddPage((CPropertySheet*)sheet, (CPropertyPage*)((nint)sheet + 9356));
		CPropertySheet_AddPage((CPropertySheet*)sheet, (CPropertyPage*)((nint)sheet + 11528));
		*(int*)((nint)sheet + 120) = *(int*)((nint)sheet + 120) | 128;
		*(int*)((nint)sheet + 120) = *(int*)((nint)sheet + 120) & -513;
		*(int*)((nint)CPropertyPage_GetPSP((CPropertyPage*)((nint)sheet + 668)) + 4) &= -33;
		*(int*)((nint)CPropertyPage_GetPSP((CPropertyPage*)((nint)sheet + 2840)) + 4) &= -33;
		*(int*)((nint)CPropertyPage_GetPSP((CPropertyPage*)((nint)sheet + 5012)) + 4) &= -33;
		*(int*)((nint)CPropertyPage_GetPSP((CPropertyPage*)((nint)sheet + 7184)) + 4) &= -33;
		*(int*)((nint)CPropertyPage_GetPSP((CPropertyPage*)((nint)sheet + 9356)) + 4) &= -33;
		*(int*)((nint)CPropertyPage_GetPSP((CPropertyPage*)((nint)sheet + 11528)) + 4) &= -33;
		CComponentFilePropsMult_RefreshPages(sheet);
	}

	/// <summary>
	/// Unlike the single-file sheet, there is no per-page refresh call: only pages with a nonzero
	/// handle at +32 get CWnd_UpdateData with 0, and the rest are left alone.
	/// </summary>
	internal static unsafe void CComponentFilePropsMult_RefreshPages(CComponentFilePropsMult* sheet)
	{
		if (*(int*)((nint)sheet + 668 + 32) != 0)
		{
			CWnd_UpdateData((CWnd*)((nint)sheet + 668), 0);
		}
		if (*(int*)((nint)sheet + 2840 + 32) != 0)
		{
			CWnd_UpdateData((CWnd*)((nint)sheet + 2840), 0);
		}
		if (*(int*)((nint)sheet + 5012 + 32) != 0)
		{
			CWnd_UpdateData((CWnd*)((nint)sheet + 5012), 0);
		}
		if (*(int*)((nint)sheet + 7184 + 32) != 0)
		{
			CWnd_UpdateData((CWnd*)((nint)sheet + 7184), 0);
		}
		if (*(int*)((nint)sheet + 9356 + 32) != 0)
		{
			CWnd_UpdateData((CWnd*)((nint)sheet + 9356), 0);
		}
		if (*(int*)((nint)sheet + 11528 + 32) != 0)
		{
			CWnd_UpdateData((CWnd*)((nint)sheet + 11528), 0);
		}
	}

	/// <summary>
	/// Uses the same +192 field as CComponentFileProperties_EndDialog: that window is enabled with
	/// 1 before the base EndDialog.
	/// </summary>
	internal static unsafe void CComponentFilePropsMult_EndDialog(CComponentFilePropsMult* sheet, int nRet)
	{
		CWnd_EnableWindow((CWnd*)(*(int*)((nint)sheet + 192)), 1);
		CPropertySheet_EndDialog((CPropertySheet*)sheet, nRet);
	}

	/// <summary>
	/// Uses the same 257 and 112 test at MSG offsets +4 and +8 as the single-file sheet. It routes
	/// to CComponentFilePropsMult_ShowPageHelp and returns 1 when matched.
	/// </summary>
	internal static unsafe int CComponentFilePropsMult_PreTranslateMessage(CComponentFilePropsMult* sheet, tagMSG* pMsg)
	{
		int result;
		if (*(int*)((nint)pMsg + 4) == 257 && *(int*)((nint)pMsg + 8) == 112)
		{
			CComponentFilePropsMult_ShowPageHelp(sheet);
			result = 1;
		}
		else
		{
			result = CPropertySheet_PreTranslateMessage((CPropertySheet*)sheet, pMsg);
		}
		return result;
	}

	internal static unsafe AFX_MSGMAP* CComponentFilePropsMult_GetMessageMap(CComponentFilePropsMult* sheet)
	{
		return CComponentFilePropsMult_GetThisMessageMap();
	}

	/// <summary>
	/// After the low four bits are masked, 61824 opens the help for the active page; any other nID
	/// goes to the base.
	/// </summary>
	internal static unsafe void CComponentFilePropsMult_OnSysCommand(CComponentFilePropsMult* sheet, uint nID, int lParam)
	{
		if ((nID & 0xFFF0) == 61824)
		{
			CComponentFilePropsMult_ShowPageHelp(sheet);
		}
		else
		{
			CPropertySheet_OnSysCommand((CPropertySheet*)sheet, nID, lParam);
		}
	}

	/// <summary>
	/// Unlike CComponentFilePropertiesPage_ShowHelp, this passes the id to ShowHelp even when it is
	/// -1.
	/// </summary>
	internal static unsafe void CComponentFilePropsMult_ShowPageHelp(CComponentFilePropsMult* sheet)
	{
		int helpId = CComponentFilePropsMult_GetHelpId(sheet, CPropertySheet_GetActivePage((CPropertySheet*)sheet));
		ShowHelp((CWnd*)sheet, helpId);
	}

	/// <summary>
	/// Position-based lookup over the 2172-byte layout. For example, an active page at sheet+7184
	/// is index 3 and gives 58, and any other pointer gives -1.
	/// </summary>
	internal static unsafe int CComponentFilePropsMult_GetHelpId(CComponentFilePropsMult* sheet, CPropertyPage* activePage)
	{
		int result;
		if ((nint)activePage == (nint)sheet + 668)
		{
			result = 55;
		}
		else if ((nint)activePage == (nint)sheet + 2840)
		{
			result = 56;
		}
		else if ((nint)activePage == (nint)sheet + 5012)
		{
			result = 57;
		}
		else if ((nint)activePage == (nint)sheet + 7184)
		{
			result = 58;
		}
		else if ((nint)activePage == (nint)sheet + 9356)
		{
			result = 59;
		}
		else if ((nint)activePage == (nint)sheet + 11528)
		{
			result = 60;
		}
		else
		{
			result = -1;
		}
		return result;
	}

	/// <summary>
	/// Forwards to CComponentFilePropsMult_EndWithCancel.
	/// </summary>
	internal static unsafe void agb(CComponentFilePropsMult* sheet)
	{
		CComponentFilePropsMult_EndWithCancel(sheet);
	}

	/// <summary>
	/// Ends the dialog through CComponentFilePropsMult_EndDialog with return code 2, the value of IDCANCEL.
	/// </summary>
	internal static unsafe void CComponentFilePropsMult_EndWithCancel(CComponentFilePropsMult* sheet)
	{
		CComponentFilePropsMult_EndDialog(sheet, 2);
	}

	/// <summary>
	/// Same test as the other PreTranslateMessage handlers here; a match opens this page's help and
	/// returns 1.
	/// </summary>
	internal static unsafe int CComponentFilePropsMultPage_PreTranslateMessage(CComponentFilePropsMultPage* page, tagMSG* pMsg)
	{
		int result;
		if (*(int*)((nint)pMsg + 4) == 257 && *(int*)((nint)pMsg + 8) == 112)
		{
			CComponentFilePropsMultPage_ShowHelp(page);
			result = 1;
		}
		else
		{
			result = CPropertyPage_PreTranslateMessage((CPropertyPage*)page, pMsg);
		}
		return result;
	}

	/// <summary>
	/// Uses the same id-to-help mapping as CComponentFilePropertiesPage_ShowHelp, but the page id
	/// is read from +2152 because this page class is laid out differently. Unknown ids leave -1,
	/// and nothing is shown.
	/// </summary>
	internal static unsafe void CComponentFilePropsMultPage_ShowHelp(CComponentFilePropsMultPage* page)
	{
		int helpId = -1;
		switch (*(int*)((nint)page + 2152))
		{
		case 107:
			helpId = 55;
			break;
		case 10961:
			helpId = 57;
			break;
		default:
			switch (*(int*)((nint)page + 2152) - 10962)
			{
			case 0:
				helpId = 59;
				break;
			case 5:
				helpId = 56;
				break;
			case 6:
				helpId = 58;
				break;
			case 2:
				helpId = 60;
				break;
			}
			break;
		}
		if (helpId != -1)
		{
			ShowHelp((CWnd*)page, helpId);
		}
	}

	/// <summary>
	/// The first int of CDataExchange is MFC's save-and-validate flag, 0 when data flows into the
	/// controls. A load is skipped entirely while the byte at +2169 is set, and a save clears that
	/// byte at the end. Each shared preference type goes through
	/// CComponentFilePropsMultPage_BindSharedPref, and control objects sit in the page itself at
	/// +1800, +1916 and +2032, 116 bytes apart.
	/// </summary>
	internal static unsafe void CComponentFilePropsMultPage_DoDataExchange(CComponentFilePropsMultPage* page, CDataExchange* pDX)
	{
		// The byte at +2169 is set to 1 by CComponentFilePropsMultPage_OnCancel. While it is set,
		// the control values are not overwritten from data on a load.
		if (*(int*)pDX == 0 && *(byte*)((nint)page + 2169) != 0)
		{
			return;
		}
		switch (*(int*)((nint)page + 2152))
		{
		// Page 107 binds shared types 0 to 4 in the order 1, 2, 0, 3, 4, after attaching combo
		// 11138 at +1800 and 10847 at +1916.
		case 107:
			DDX_Control(pDX, 11138, (CWnd*)((nint)page + 1800));
			DDX_Control(pDX, 10847, (CWnd*)((nint)page + 1916));
			CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)1);
			CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)2);
			CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)0);
			CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)3);
			CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)4);
			break;
		case 10961:
			DDX_Control(pDX, 10823, (CWnd*)((nint)page + 2032));
			DDX_Control(pDX, 11098, (CWnd*)((nint)page + 928));
			CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)16);
			// Each call to CComponentFilePropsMultPage_BindSharedPref binds one shared preference type, and
			// the order of the calls follows the order the page lists them in.
			CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)17);
			CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)18);
			CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)19);
			CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)22);
			CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)20);
			CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)21);
			CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)23);
			CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)24);
			CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)25);
			CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)26);
			CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)27);
			break;
		default:
			// The same offset from 10962 as in the help switch: 0 is page 10962, 5 is 10967, 6 is
			// 10968 and 2 is 10964.
			switch (*(int*)((nint)page + 2152) - 10962)
			{
			// Page 10962 binds types 52 to 59, with 54 and 56 placed after 57.
			case 0:
				CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)52);
				CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)53);
				CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)55);
				CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)57);
				CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)54);
				CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)56);
				CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)58);
				CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)59);
				break;
			// Page 10967 attaches 11140 at +1684 and 11097 at +172, the same offsets the
			// single-file page uses, then binds types 7 to 15 with 7 placed fourth.
			case 5:
				DDX_Control(pDX, 11140, (CWnd*)((nint)page + 1684));
				DDX_Control(pDX, 11097, (CWnd*)((nint)page + 172));
				CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)8);
				CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)9);
				CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)10);
				CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)7);
				CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)11);
				CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)12);
				CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)13);
				CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)14);
				CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)15);
				break;
			// Page 10968 binds 23 shared types drawn from 28 to 51, in a mixed order that starts
			// 28, 30, 29.
			case 6:
				CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)28);
				CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)30);
				CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)29);
				CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)43);
				CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)46);
				CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)45);
				CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)47);
				CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)32);
				CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)33);
				CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)34);
				CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)35);
				CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)36);
				CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)37);
				CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)38);
				CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)39);
				CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)40);
				CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)41);
				CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)42);
				CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)44);
				CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)48);
				CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)49);
				CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)50);
				CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)51);
				break;
			// Page 10964 binds types 60, 61 and 62 in ascending order.
			case 2:
				CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)60);
				CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)61);
				CComponentFilePropsMultPage_BindSharedPref(page, pDX, (CCEPrefsShared.SharedPrefType)62);
				break;
			}
			break;
		}
		// Only a save clears the skip flag, so after a cancel the next load stays suppressed until
		// the first save exchange.
		if (*(int*)pDX != 0)
		{
			*(sbyte*)((nint)page + 2169) = 0;
		}
	}

	internal static unsafe AFX_MSGMAP* CComponentFilePropsMultPage_GetMessageMap(CComponentFilePropsMultPage* page)
	{
		return CComponentFilePropsMultPage_GetThisMessageMap();
	}

	/// <summary>
	/// When the int at +156 is nonzero, CWnd_UpdateData with 0 runs first, while the skip flag is
	/// still clear, and only then is +2169 set to 1. The next load exchange is therefore
	/// suppressed. The base OnCancel and ahb follow, and agx runs for page 10967. The method
	/// returns 1.
	/// </summary>
	internal static unsafe int CComponentFilePropsMultPage_OnCancel(CComponentFilePropsMultPage* page)
	{
		if (*(int*)((nint)page + 156) != 0)
		{
			CWnd_UpdateData((CWnd*)page, 0);
			*(sbyte*)((nint)page + 2169) = 1;
		}
		CPropertyPage_OnCancel((CPropertyPage*)page);
		ahb(page);
		if (*(int*)((nint)page + 2152) == 10967)
		{
			agx(page);
		}
		return 1;
	}

	/// <summary>
	/// The byte at +2168 guards against re-entry: while it is set, the method returns at once,
	/// which covers calls triggered by its own message. If no selection change is pending, it sends
	/// 334 with the stored index from +2164 to the combo at +1800 and then clears the guard.
	/// Whatever happened, it then stores the combo's reply to 327 back into +2164.
	/// </summary>
	internal static unsafe void CComponentFilePropsMultPage_RestoreComboSelection(CComponentFilePropsMultPage* page)
	{
		if (*(byte*)((nint)page + 2168) != 0)
		{
			return;
		}
		if (!CComponentFilePropsMultPage_IsSelectionChangePending(page))
		{
			*(sbyte*)((nint)page + 2168) = 1;
			// A negative stored index is clamped to 0. For example, -1 sends 0.
			int wParam = ((*(int*)((nint)page + 2164) >= 0) ? (*(int*)((nint)page + 2164)) : 0);
			SendMessageW((HWND__*)(*(int*)((nint)page + 1800 + 32)), 334u, (uint)wParam, 0);
			*(sbyte*)((nint)page + 2168) = 0;
		}
		*(int*)((nint)page + 2164) = SendMessageW((HWND__*)(*(int*)((nint)page + 1800 + 32)), 327u, 0u, 0);
	}

	/// <summary>
	/// Takes a page pointer and returns 1 without reading it.
	/// </summary>
	internal static unsafe int aha(CComponentFilePropsMultPage* page)
	{
		return 1;
	}

	/// <summary>
	/// Forwards the page unchanged to ahb.
	/// </summary>
	internal static unsafe void ahc(CComponentFilePropsMultPage* page)
	{
		ahb(page);
	}

	/// <summary>
	/// CDialog_OnOK runs only when the handle at +32 is nonzero and IsWindow accepts it, so a page
	/// without a live window is left alone.
	/// </summary>
	internal static unsafe void CComponentFilePropsMultPage_CloseWithOK(CComponentFilePropsMultPage* page)
	{
		if (*(int*)((nint)page + 32) != 0 && IsWindow((HWND__*)(*(int*)((nint)page + 32))) != 0)
		{
			CDialog_OnOK((CDialog*)page);
		}
	}

	/// <summary>
	/// Returns true when __native_dllmain_reason is still uint.MaxValue, or when
	/// __native_vcclrit_reason has been set. Otherwise it is false only for a dllmain reason of 0
	/// or 1. For example, a reason of 2 with the vcclrit reason unset gives true, while 1 gives
	/// false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool LoadReasonAllowsInitialization()
	{
		bool result;
		if (__native_dllmain_reason == uint.MaxValue)
		{
			result = true;
		}
		else if (__native_vcclrit_reason != uint.MaxValue)
		{
			result = true;
		}
		else
		{
			result = __native_dllmain_reason != 1 && __native_dllmain_reason != 0;
		}
		return result;
	}

	/// <summary>
	/// Wraps both the primary failure and the one raised during cleanup, so neither exception is
	/// lost. LanguageSupport_Cleanup calls this with null when the cleanup error is not a
	/// System.Exception.
	/// </summary>
	internal static void ThrowNestedModuleLoadException(System.Exception innerException, System.Exception nestedException)
	{
		throw new CrtImplementationDetails.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
	}

	internal static void ThrowModuleLoadException(string errorMessage)
	{
		throw new CrtImplementationDetails.ModuleLoadException(errorMessage);
	}

	internal static void ThrowModuleLoadException(string errorMessage, System.Exception innerException)
	{
		throw new CrtImplementationDetails.ModuleLoadException(errorMessage, innerException);
	}

	/// <summary>
	/// LanguageSupport_InitializeUninitializer uses this to attach DomainUnload.
	/// </summary>
	internal static void RegisterModuleUninitializer(System.EventHandler handler)
	{
		CrtImplementationDetails.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
	}

	/// <summary>
	/// Reads the struct in native memory order: a 4-byte first field at 0, two 2-byte fields at 4
	/// and 6, then eight single bytes at 8 to 15. These are passed to the System.Guid constructor
	/// in the same order.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe System.Guid FromGUID(_GUID* guid)
	{
		return new System.Guid((uint)(*(int*)guid), *(ushort*)((nint)guid + 4), *(ushort*)((nint)guid + 6), *(byte*)((nint)guid + 8), *(byte*)((nint)guid + 9), *(byte*)((nint)guid + 10), *(byte*)((nint)guid + 11), *(byte*)((nint)guid + 12), *(byte*)((nint)guid + 13), *(byte*)((nint)guid + 14), *(byte*)((nint)guid + 15));
	}

	/// <summary>
	/// Has the same shape as UninitializeDefaultDomainCallback, a void* cookie in and an int out,
	/// but it ignores the cookie and always returns 0. The KeepAlive call on a constant has no
	/// effect on any object.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static int DoNothing(void* cookie)
	{
		System.GC.KeepAlive(int.MaxValue);
		return 0;
	}

	/// <summary>
	/// True when per-process work exists and has not run, or when native work exists, has not run
	/// and the native start-up state is still __uninitialized. For example, once
	/// DefaultDomain_InitializedPerProcess is true and the native state has left __uninitialized,
	/// it returns false.
	/// </summary>
	[SecuritySafeCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool DefaultDomain_NeedsInitialization()
	{
		return (DefaultDomain_HasPerProcess() && !DefaultDomain_InitializedPerProcess) || (DefaultDomain_HasNative() && !DefaultDomain_InitializedNative && __native_startup_state == __enative_startup_state.__uninitialized);
	}

	/// <summary>
	/// Returns the DefaultDomain_UninitializationDue flag as it stands, with no further checks.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool DefaultDomain_NeedsUninitialization()
	{
		return DefaultDomain_UninitializationDue;
	}

	/// <summary>
	/// This and the six Reset methods after it each return one per-domain field to its starting
	/// value: 0, false or Progress.State.NotStarted. Resetting CurrentDomain_Uninitialized to 0
	/// lets a later DomainUnload pass its exchange again.
	/// </summary>
	internal static void ResetCurrentDomainInitialized()
	{
		CurrentDomain_Initialized = 0;
	}

	internal static void ResetCurrentDomainUninitialized()
	{
		CurrentDomain_Uninitialized = 0;
	}

	internal static void ResetCurrentDomainIsDefaultDomain()
	{
		CurrentDomain_IsDefaultDomain = false;
	}

	internal static void ResetCurrentDomainInitializedVtables()
	{
		CurrentDomain_InitializedVtables = CrtImplementationDetails.Progress.State.NotStarted;
	}

	internal static void ResetCurrentDomainInitializedNative()
	{
		CurrentDomain_InitializedNative = CrtImplementationDetails.Progress.State.NotStarted;
	}

	internal static void ResetCurrentDomainInitializedPerProcess()
	{
		CurrentDomain_InitializedPerProcess = CrtImplementationDetails.Progress.State.NotStarted;
	}

	internal static void ResetCurrentDomainInitializedPerAppDomain()
	{
		CurrentDomain_InitializedPerAppDomain = CrtImplementationDetails.Progress.State.NotStarted;
	}

	/// <summary>
	/// The failure message is stored before DefaultDomain_Initialize runs. If that call throws,
	/// LanguageSupport_Initialize reports this default-domain message instead of a general one.
	/// </summary>
	[SecurityCritical]
	internal unsafe static void LanguageSupport_InitializeDefaultDomain(CrtImplementationDetails.LanguageSupport* lptr)
	{
		StringGCRoot_assign((StringGCRoot*)lptr, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		DefaultDomain_Initialize();
	}

	/// <summary>
	/// Stores its own failure message first, then attaches DomainUnload through
	/// RegisterModuleUninitializer. A throw during registration is reported with this message.
	/// </summary>
	[DebuggerStepThroughAttribute]
	[SecurityCritical]
	internal unsafe static void LanguageSupport_InitializeUninitializer(CrtImplementationDetails.LanguageSupport* lptr)
	{
		StringGCRoot_assign((StringGCRoot*)lptr, "The C++ module failed to load during registration for the unload events.\n");
		RegisterModuleUninitializer(new System.EventHandler(DomainUnload));
	}

	/// <summary>
	/// Runs the per-domain exit callbacks through _app_exit_callback. DomainUnload and
	/// LanguageSupport_Cleanup call this before deciding whether the default domain must also be
	/// torn down.
	/// </summary>
	[SecurityCritical]
	internal static void UninitializeAppDomain()
	{
		_app_exit_callback();
	}

	/// <summary>
	/// Runs the exit callbacks. The C runtime shutdown through _cexit happens only if
	/// DefaultDomain_InitializedNativeFromCCTOR is set, and DefaultDomain_InitializedNativeFromCCTOR is
	/// then cleared so it cannot run twice.
	/// </summary>
	[SecurityCritical]
	internal unsafe static int UninitializeDefaultDomainCallback(void* cookie)
	{
		// The exit callbacks run before any flag is cleared, so they still see the module as
		// initialised. The cookie is not read, and the return value is always 0.
		_exit_callback();
		DefaultDomain_InitializedPerProcess = false;
		if (DefaultDomain_InitializedNativeFromCCTOR)
		{
			_cexit();
			__native_startup_state = __enative_startup_state.__uninitialized;
			DefaultDomain_InitializedNativeFromCCTOR = false;
		}
		DefaultDomain_InitializedNative = false;
		return 0;
	}

	/// <summary>
	/// Unload handler. CurrentDomain_Initialized must be nonzero, and the exchange on
	/// CurrentDomain_Uninitialized lets only the first caller proceed, so the cleanup runs at most once.
	/// </summary>
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[PrePrepareMethod]
	[SecurityCritical]
	internal static void DomainUnload(object source, System.EventArgs arguments)
	{
		// The Exchange returns the old value, so only a caller that finds 0 goes on. For example,
		// with AppDomainCount at 2, the decrement leaves 1, so only the per-domain callbacks run;
		// when it reaches 0, DefaultDomain_Uninitialize follows.
		if (CurrentDomain_Initialized != 0 && System.Threading.Interlocked.Exchange(ref CurrentDomain_Uninitialized, 1) == 0)
		{
			bool lastReference = System.Threading.Interlocked.Decrement(ref AppDomainCount) == 0;
			UninitializeAppDomain();
			if (lastReference)
			{
				DefaultDomain_Uninitialize();
			}
		}
	}

	/// <summary>
	/// Cleanup after a failed load. The last reference triggers DefaultDomain_Uninitialize, and a second
	/// failure is wrapped together with the first.
	/// </summary>
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	[DebuggerStepThroughAttribute]
	internal unsafe static void LanguageSupport_Cleanup(CrtImplementationDetails.LanguageSupport* lptr, System.Exception innerException)
	{
		// Undoes the one AppDomainCount reference taken in LanguageSupport_Initialize, in the same
		// order as DomainUnload: per-domain exit first, then default-domain teardown on the last
		// reference.
		try
		{
			bool lastReference = System.Threading.Interlocked.Decrement(ref AppDomainCount) == 0;
			UninitializeAppDomain();
			if (lastReference)
			{
				DefaultDomain_Uninitialize();
			}
		}
		catch (System.Exception ex)
		{
			// Any failure here is rethrown as a nested ModuleLoadException carrying both
			// innerException and the cleanup error.
			ThrowNestedModuleLoadException(innerException, ex);
		}
		catch
		{
			ThrowNestedModuleLoadException(innerException, null);
		}
	}

	/// <summary>
	/// The LanguageSupport pointer is used directly as a StringGCRoot, so its first 4 bytes hold
	/// the GCHandle for the failure message.
	/// </summary>
	[SecurityCritical]
	internal unsafe static CrtImplementationDetails.LanguageSupport* LanguageSupport_ctor(CrtImplementationDetails.LanguageSupport* lptr)
	{
		StringGCRoot_ctor((StringGCRoot*)lptr);
		return lptr;
	}

	/// <summary>
	/// Frees the handle stored by LanguageSupport_ctor. It must run once for each constructed
	/// instance.
	/// </summary>
	[SecurityCritical]
	internal unsafe static void LanguageSupport_dtor(CrtImplementationDetails.LanguageSupport* lptr)
	{
		StringGCRoot_dtor((StringGCRoot*)lptr);
	}

	/// <summary>
	/// Runs the module initialisation with failure handling. Any exception is rethrown as a
	/// ModuleLoadException carrying the last message stored through StringGCRoot_assign.
	/// </summary>
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	[DebuggerStepThroughAttribute]
	internal unsafe static void LanguageSupport_Initialize(CrtImplementationDetails.LanguageSupport* lptr)
	{
		// Stays false until the increment has run, so a failure before that point skips
		// LanguageSupport_Cleanup and AppDomainCount is not decremented.
		bool referenceTaken = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			StringGCRoot_assign((StringGCRoot*)lptr, "The C++ module failed to load.\n");
			// The increment sits in a finally block of a constrained region, so it cannot be cut
			// off by an asynchronous abort. This keeps referenceTaken in step with the count in AppDomainCount.
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				System.Threading.Interlocked.Increment(ref AppDomainCount);
				referenceTaken = true;
			}
			// The steps in LanguageSupport_RunInitializationSteps may replace the stored message,
			// so a failure reports the message of the step that was running.
			LanguageSupport_RunInitializationSteps(lptr);
		}
		catch (System.Exception ex)
		{
			// Cleanup runs only when a reference was taken, then the original exception is
			// wrapped. If cleanup itself throws, LanguageSupport_Cleanup raises the nested
			// exception instead.
			if (referenceTaken)
			{
				LanguageSupport_Cleanup(lptr, ex);
			}
			// The message read here is the last one assigned to the root before the failure.
			ThrowModuleLoadException(StringGCRoot_GetString((StringGCRoot*)lptr), ex);
		}
		catch
		{
			if (referenceTaken)
			{
				LanguageSupport_Cleanup(lptr, null);
			}
			ThrowModuleLoadException(StringGCRoot_GetString((StringGCRoot*)lptr), null);
		}
	}

	/// <summary>
	/// Allocates an empty GCHandle and stores it in the first 4 bytes of the root. The handle must
	/// later be freed by StringGCRoot_dtor or it leaks.
	/// </summary>
	[SecuritySafeCritical]
	[DebuggerStepThroughAttribute]
	internal unsafe static StringGCRoot* StringGCRoot_ctor(StringGCRoot* gcroot)
	{
		// GCHandle.Alloc(null) creates a normal handle with no target yet. The handle value is
		// stored as an int in the first 4 bytes, and StringGCRoot_assign fills the target later.
		System.IntPtr value = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
		*(int*)gcroot = (int)value.ToPointer();
		return gcroot;
	}

	[DebuggerStepThroughAttribute]
	[SecurityCritical]
	internal unsafe static void StringGCRoot_dtor(StringGCRoot* gcroot)
	{
		// Rebuilds the GCHandle from the stored int, frees it and zeroes the slot. Running it
		// twice on one root would try to free handle 0.
		System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)gcroot);
		handle.Free();
		*(int*)gcroot = 0;
	}

	[DebuggerStepThroughAttribute]
	[SecurityCritical]
	internal unsafe static StringGCRoot* StringGCRoot_assign(StringGCRoot* gcroot, string value)
	{
		System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)gcroot);
		// Replacing the target drops the previous string, and the handle itself stays the same.
		handle.Target = value;
		return gcroot;
	}

	[SecuritySafeCritical]
	internal unsafe static string StringGCRoot_GetString(StringGCRoot* gcroot)
	{
		System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)gcroot);
		// Returns null when no string has been assigned, because a handle created by
		// StringGCRoot_ctor has a null target.
		return (string)handle.Target;
	}

	/// <summary>
	/// Returns the boxed GCHandle stored in __lock_handle, or null when nothing has been stored.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThroughAttribute]
	internal unsafe static System.ValueType GetLockHandle()
	{
		// GCHandle.FromIntPtr turns the stored pointer back into the handle, and the ValueType
		// return boxes it.
		if (__lock_handle != null)
		{
			return (System.ValueType)System.Runtime.InteropServices.GCHandle.FromIntPtr(new System.IntPtr(__lock_handle));
		}
		return null;
	}

	/// <summary>
	/// Clears __lock_handle before handing the new value to SetLockObject.
	/// </summary>
	[DebuggerStepThroughAttribute]
	[SecurityCritical]
	internal unsafe static void SetNewLockObject(object value)
	{
		// Clearing the field first means SetLockObject starts from an empty slot and does not act
		// on the old handle.
		__lock_handle = null;
		SetLockObject(value);
	}

	[DebuggerStepThroughAttribute]
	[SecuritySafeCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HasLockObject()
	{
		// True only while GetLockObject yields an object; a freed or never-set lock gives false.
		return GetLockObject() != null;
	}

	[SecurityCritical]
	[DebuggerStepThroughAttribute]
	internal static void AddLockReference()
	{
		// The first reference creates the lock object and resets the count to 0 before the
		// increment. The first call therefore leaves __lock_ref_count at 1, and later calls raise
		// it by one each.
		if (!HasLockObject())
		{
			SetNewLockObject(new object());
			__lock_ref_count = 0;
		}
		__lock_ref_count++;
	}

	/// <summary>
	/// Drops one reference; at zero the lock object is released through FreeLockObject. Calls must pair with
	/// AddLockReference or the count goes out of balance.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThroughAttribute]
	internal static void ReleaseLockReference()
	{
		// For example, after two AddLockReference calls, the first release leaves 1 and the second
		// reaches 0, which frees the object.
		__lock_ref_count--;
		if (__lock_ref_count == 0)
		{
			FreeLockObject();
		}
	}

	[DebuggerStepThroughAttribute]
	[SecurityCritical]
	internal static void EnterLock()
	{
		// Requires the lock object to exist: Monitor.Enter throws ArgumentNullException on null,
		// which is why EnterLockIfPresent checks HasLockObject first.
		System.Threading.Monitor.Enter(GetLockObject());
	}

	[DebuggerStepThroughAttribute]
	[SecurityCritical]
	internal static void ExitLock()
	{
		// Monitor.Exit throws SynchronizationLockException when the calling thread does not own
		// the monitor, so each call must follow an EnterLock on the same thread.
		System.Threading.Monitor.Exit(GetLockObject());
	}

	/// <summary>
	/// Enters the monitor only if the lock object exists, and reports whether it did. A true result
	/// must be matched by ExitLockIfPresent.
	/// </summary>
	[DebuggerStepThroughAttribute]
	[SecurityCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool EnterLockIfPresent()
	{
		// When no lock object exists, it returns false without entering anything, and callers such
		// as _atexit_helper then skip their work.
		bool result = false;
		if (HasLockObject())
		{
			EnterLock();
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Exits the monitor only if the lock object exists. This mirrors EnterLockIfPresent, so the enter and exit
	/// must see the same object.
	/// </summary>
	[DebuggerStepThroughAttribute]
	[SecurityCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool ExitLockIfPresent()
	{
		// Checks HasLockObject again instead of trusting the earlier result, so it exits only if
		// the object still exists.
		bool result = false;
		if (HasLockObject())
		{
			ExitLock();
			result = true;
		}
		return result;
	}

	[DebuggerStepThroughAttribute]
	[SecurityCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool AllocateLock()
	{
		// Adds one reference, creating the lock object if needed, then reports whether an object
		// exists. _initatexit_m and _initatexit_app_domain create their lists only on true.
		AddLockReference();
		return HasLockObject();
	}

	[DebuggerStepThroughAttribute]
	[SecurityCritical]
	internal static void DeallocateLock()
	{
		// Each call must match an earlier AllocateLock; the last one releases the lock object.
		ReleaseLockReference();
	}

	[SecurityCritical]
	internal unsafe static int _atexit_helper(delegate*<void> func, uint* __pexit_list_size, delegate*<void>** __ponexitend_e, delegate*<void>** __ponexitbegin_e)
	{
		// A null callback is rejected with -1 before the lock is taken.
		if (func == null)
		{
			return -1;
		}
		bool added = false;
		// Without a lock object, nothing is appended and the call returns -1.
		if (EnterLockIfPresent())
		{
			try
			{
				// The stored bounds are encoded, so they are decoded before any subtraction or
				// write.
				delegate*<void>* begin = (delegate*<void>*)DecodePointer(*__ponexitbegin_e);
				delegate*<void>* end = (delegate*<void>*)DecodePointer(*__ponexitend_e);
				// Byte distance between the decoded begin and end pointers; each entry is 4 bytes,
				// so usedBytes >> 2 is the count of entries in use.
				int usedBytes = (int)((nint)end - (nint)begin);
				// The list grows when the entries in use reach the capacity. For example, with a
				// capacity of 32 and 32 entries, 31 < 32 and the list grows; with 31 entries, 31 <
				// 31 is false, and the callback is appended in place.
				if (*__pexit_list_size - 1 < (uint)(usedBytes >> 2))
				{
					try
					{
						// The grow adds as many bytes as are in use, capped at 2048. From a
						// capacity of 32, the block goes from 128 to 256 bytes and the capacity
						// becomes 64. From 600, the block becomes 2400 + 2048 = 4448 bytes, and
						// the capacity becomes 1112.
						uint currentBytes = *__pexit_list_size * 4;
						uint growBytes = ((currentBytes < 2048) ? currentBytes : 2048u);
						// Marshal.ReAllocHGlobal may move the block, so begin and end are rebuilt
						// from the new address, with end placed usedBytes past it.
						System.IntPtr intPtr = System.Runtime.InteropServices.Marshal.ReAllocHGlobal(new System.IntPtr(begin), new System.IntPtr((int)(currentBytes + growBytes)));
						end = (delegate*<void>*)((nint)intPtr.ToPointer() + usedBytes);
						begin = (delegate*<void>*)intPtr.ToPointer();
						*__pexit_list_size += ((*__pexit_list_size < 512) ? *__pexit_list_size : 512);
					}
					catch (System.OutOfMemoryException)
					{
						// Fallback when the larger grow fails: it tries a grow of just four entries
						// (16 bytes). If this also throws, the outer catch leaves added false and
						// the call returns -1.
						System.IntPtr intPtr2 = System.Runtime.InteropServices.Marshal.ReAllocHGlobal(new System.IntPtr(begin), new System.IntPtr((int)(*__pexit_list_size * 4 + 16)));
						// Rebuilds end from the new base plus its old distance from begin, which
						// gives the same result as base plus usedBytes.
						end = (delegate*<void>*)((nint)intPtr2.ToPointer() - (nint)begin + (nint)end);
						begin = (delegate*<void>*)intPtr2.ToPointer();
						*__pexit_list_size += 4;
					}
				}
				*end = func;
				// Each entry is 4 bytes, so end advances by 4 after the callback is written.
				end = (delegate*<void>*)((nint)end + 4);
				added = true;
				*__ponexitbegin_e = (delegate*<void>*)EncodePointer(begin);
				*__ponexitend_e = (delegate*<void>*)EncodePointer(end);
			}
			catch (System.OutOfMemoryException)
			{
			}
			finally
			{
				// Releases the lock taken by EnterLockIfPresent on every path, including a swallowed
				// OutOfMemoryException.
				ExitLockIfPresent();
			}
		}
		// Returns 0 only when the callback was stored and the new bounds were written back. On a
		// swallowed OutOfMemoryException, the stored bounds keep their earlier values and the
		// result is -1.
		return added ? 0 : (-1);
	}

	[SecurityCritical]
	[DebuggerStepThroughAttribute]
	internal unsafe static int _initatexit_m()
	{
		// Returns 1 only when AllocateLock reports a lock object; otherwise the module exit list
		// is left unset and 0 is returned.
		int num = 0;
		if (AllocateLock())
		{
			// 128 bytes hold 32 four-byte entries, matching the capacity of 32 set below. The
			// start is stored encoded, and end is set to the same value, which marks the list as
			// empty.
			System.IntPtr intPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(128);
			__onexitbegin_m = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
			__onexitend_m = __onexitbegin_m;
			__exit_list_size = 32u;
			num = 1;
		}
		return num;
	}

	[SecurityCritical]
	[DebuggerStepThroughAttribute]
	internal unsafe static int _initatexit_app_domain()
	{
		// Builds the per-domain list in the same way as _initatexit_m, but returns 1 even when
		// AllocateLock reports no lock object and the list is left unset.
		if (AllocateLock())
		{
			System.IntPtr intPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(128);
			__onexitbegin_app_domain = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32u;
		}
		return 1;
	}

	[DebuggerStepThroughAttribute]
	internal static System.ModuleHandle GetThisModuleHandle()
	{
		// The module that defines CrtImplementationDetails.ThisModule supplies the handle that
		// GetFunctionPointerFromToken resolves against.
		return typeof(CrtImplementationDetails.ThisModule).Module.ModuleHandle;
	}

	[DebuggerStepThroughAttribute]
	[SecurityCritical]
	internal unsafe static delegate*<void*> GetFunctionPointerFromToken(delegate*<void*> methodToken)
	{
		// The pointer value passed in is cast to an int and used as a method token in this module.
		// The resolved method's entry address comes back as a function pointer.
		return (delegate*<void*>)GetThisModuleHandle().ResolveMethodHandle((int)methodToken).GetFunctionPointer().ToPointer();
	}
}
