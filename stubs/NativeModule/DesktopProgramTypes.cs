// Stand-in for the desktop program's own native classes and enums that the properties module uses
// (property sheets and pages, dialogs, controls, the component library and its accessors, shared
// preferences, strings and file names). They are opaque: Module1 only holds pointers to them and passes
// enum values through, so no member is declared.

internal struct CAutoFontPropertySheet { }
internal struct CComponentFileProperties { }
internal struct CComponentFilePropertiesPage { }
internal struct CComponentFilePropsMult { }
internal struct CComponentFilePropsMultPage { }
internal struct CCompManFolioPropDlg { }
internal struct CProfessionalFileDlg { }
internal struct BXFileDialog { }
internal struct CCmpComboBox { }
internal struct CComboBoxCS { }
internal struct CHDBitmapButton { }
internal struct CHSCheckListBox { }
internal struct CCmpFileWarningDlg { }
internal struct CDontWarnAgainMsgBox { }
internal struct CCEPrefsVerifyDlg { }
internal struct CCompMan { }
internal struct CVarSheet { }
internal struct VarHint { }
internal struct HDFileName { }
internal struct HDStringTable { }
internal struct RWWString { internal enum caseCompare { } }
internal struct ComponentLibrary { internal enum SaveAsVersion { } }
internal struct Component { }
internal struct CCompLibAccessor { }
internal struct CDesktopCompLibAccessor { }
internal struct CDesktopReadWriteCompLibAccessor { }
internal struct CDesktopCompLibCache { }
internal struct ICompLibChangeSubscriber { }
internal struct CCEPrefsShared { internal enum SharedPrefType { } }
internal struct VariableEditing { internal enum EditMode { } }
internal enum CompType { }
internal enum FileType { }
internal enum FormProc { }
