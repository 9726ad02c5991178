// Stand-in for the MFC, ATL and C++ standard library types that the native half of the properties module
// uses. They are opaque: Module1 only holds pointers to them (or passes enum values through) and reads
// the native objects at fixed offsets, so no member is declared.

internal struct CObject { }
internal struct CCmdTarget { }
internal struct CWnd { }
internal struct CDialog { }
internal struct CPropertySheet { }
internal struct CPropertyPage { }
internal struct CDataExchange { }
internal struct CComboBox { }
internal struct CButton { }
internal struct CGdiObject { }
internal struct CFileDialog { }
internal struct CStringList { }
internal struct CRuntimeClass { }
internal struct CWinApp { }
internal struct AFX_MSGMAP { }
internal struct AFX_MODULE_STATE { }

namespace ATL
{
	internal struct CStringT { }
	internal struct CSimpleStringT { }
	internal struct IAtlStringMgr { }
}

namespace std
{
	internal struct exception { }
}
