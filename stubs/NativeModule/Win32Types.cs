// Stand-in for the Win32 and C runtime structures that the native half of the properties module uses.
// They are opaque: Module1 only passes pointers to them on, or reads them at fixed offsets (tagMSG, _GUID).
// _GUID and _EXCEPTION_POINTERS are declared here so that they do not resolve to internal framework types.

internal struct HWND__ { }
internal struct tagRECT { }
internal struct tagMSG { }
internal struct tagOFNW { }
internal struct _PROPSHEETPAGEW { }
internal struct _WIN32_FIND_DATAW { }
internal struct _RTL_CRITICAL_SECTION { }
internal struct _s__ThrowInfo { }
internal struct _EXCEPTION_POINTERS { }
internal struct _GUID { }
