// Stand-in for the desktop program's native members that Module1 calls but the file does not declare:
// the sheets' and pages' own handlers, their message maps and a global's exit-time destructor. The
// desktop program is not rebuilt here; each member does nothing (message maps are empty, ahg reports
// no pending selection change) so that the managed code that calls them can be built and followed.

internal partial class Module1
{
	internal static void abk()
	{
	}

	internal static unsafe void ack(CComponentFileProperties* sheet)
	{
	}

	internal static unsafe AFX_MSGMAP* acr()
	{
		return null;
	}

	internal static unsafe void ada(CComponentFileProperties* sheet)
	{
	}

	internal static unsafe void adi(CComponentFilePropertiesPage* page)
	{
	}

	internal static unsafe void adk(CComponentFilePropertiesPage* page)
	{
	}

	internal static unsafe AFX_MSGMAP* adp()
	{
		return null;
	}

	internal static unsafe void aeb(CComponentFilePropertiesPage* page)
	{
	}

	internal static unsafe void ael(CComponentFilePropertiesPage* page, bool enable)
	{
	}

	internal static unsafe void aeo(CComponentFilePropertiesPage* page)
	{
	}

	internal static unsafe void aep(CComponentFilePropertiesPage* page)
	{
	}

	internal static unsafe AFX_MSGMAP* afh()
	{
		return null;
	}

	internal static unsafe AFX_MSGMAP* afx()
	{
		return null;
	}

	internal static unsafe void ago(CComponentFilePropsMultPage* page, CDataExchange* pDX, CCEPrefsShared.SharedPrefType prefType)
	{
	}

	internal static unsafe AFX_MSGMAP* agt()
	{
		return null;
	}

	internal static unsafe void agx(CComponentFilePropsMultPage* page)
	{
	}

	internal static unsafe void ahb(CComponentFilePropsMultPage* page)
	{
	}

	internal static unsafe bool ahg(CComponentFilePropsMultPage* page)
	{
		return false;
	}
}
