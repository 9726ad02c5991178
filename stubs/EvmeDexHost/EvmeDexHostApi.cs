// Stand-in for the EvmeDex desktop program's COM type library (the host is not rebuilt here).
// Only the members the upload plug-in calls are declared. It is compiled into the plug-in
// assembly, because the interop interfaces it builds on carry [TypeIdentifier].
namespace EvmeDex
{
    /// <summary>
    /// The context-menu protocol the library window drives on a plug-in.
    /// </summary>
    public interface ILibraryWindowContextMenuExtension
    {
        void ContextInitialize();
        void ContextGetMenuTitle(string libraryPath, LibraryEntity caretEntry, ref string menuTitle, ref int menuPosition,
            ref bool enabled, ref bool separatorBefore, ref bool separatorAfter);
        void ContextGetMenuEntry(int menuPosition, ref string menuText, ref bool enabled, ref bool callAgain, int commandId);
        void ContextCommand(int commandId);
    }

    /// <summary>
    /// Coclass interface of a library node (folder or template).
    /// </summary>
    public interface LibraryEntity : _LibraryEntity2
    {
    }
}

namespace EvmeDex.Host
{
    /// <summary>
    /// The library window application object. Outside the EvmeDex namespace, so it does not
    /// hide System.Windows.Application from the plug-in's App class.
    /// </summary>
    public interface Application
    {
        int Hwnd { get; }
        void _GetSelectedLibraryItems(ref object selectedItems);
        Plugins Plugins { get; }
    }

    public interface Plugins
    {
        void Register(string clsid, string name, int position, int flags);
        void Unregister(string clsid);
    }
}
