// Stand-in for the desktop program's native members that Module1 calls but the file does not declare: the
// sheets' and pages' own handlers, their message maps and a global's exit-time destructor. The desktop
// program is not rebuilt here; each member does nothing (message maps are empty,
// CComponentFilePropsMultPage_IsSelectionChangePending reports no pending selection change) so that the
// managed code that calls them can be built and followed.

internal partial class Module1
{
	internal static void GlobalExitDestructor()
	{
	}

	internal static unsafe void ack(CComponentFileProperties* sheet)
	{
	}

	internal static unsafe AFX_MSGMAP* CComponentFileProperties_GetThisMessageMap()
	{
		return null;
	}

	internal static unsafe void ada(CComponentFileProperties* sheet)
	{
	}

	internal static unsafe void CComponentFilePropertiesPage_Refresh(CComponentFilePropertiesPage* page)
	{
	}

	internal static unsafe void adk(CComponentFilePropertiesPage* page)
	{
	}

	internal static unsafe AFX_MSGMAP* CComponentFilePropertiesPage_GetThisMessageMap()
	{
		return null;
	}

	internal static unsafe void aeb(CComponentFilePropertiesPage* page)
	{
	}

	internal static unsafe void CComponentFilePropertiesPage_Enable(CComponentFilePropertiesPage* page, bool enable)
	{
	}

	internal static unsafe void aeo(CComponentFilePropertiesPage* page)
	{
	}

	internal static unsafe void aep(CComponentFilePropertiesPage* page)
	{
	}

	internal static unsafe AFX_MSGMAP* CCompManFolioPropDlg_GetThisMessageMap()
	{
		return null;
	}

	internal static unsafe AFX_MSGMAP* CComponentFilePropsMult_GetThisMessageMap()
	{
		return null;
	}

	internal static unsafe void CComponentFilePropsMultPage_BindSharedPref(CComponentFilePropsMultPage* page, CDataExchange* pDX, CCEPrefsShared.SharedPrefType prefType)
	{
	}

	internal static unsafe AFX_MSGMAP* CComponentFilePropsMultPage_GetThisMessageMap()
	{
		return null;
	}

	internal static unsafe void agx(CComponentFilePropsMultPage* page)
	{
	}

	internal static unsafe void ahb(CComponentFilePropsMultPage* page)
	{
	}

	internal static unsafe bool CComponentFilePropsMultPage_IsSelectionChangePending(CComponentFilePropsMultPage* page)
	{
		return false;
	}
}
