// Stand-in for the Word interop declarations that 003_SolnoNex/src/Microsoft/Office/Interop/Word/WordInterop.cs
// does not hold (the word processor's type library is not on this machine). Only the members the add-in calls.
// Compiled into SolnoNex (see SolnoNex.csproj), beside the embedded interop types it joins.
namespace Microsoft.Office.Interop.Word
{
    using System.Runtime.InteropServices;

    public interface Application
    {
        bool ShowWindowsInTaskbar { get; }
        Documents Documents { get; }
        Document ActiveDocument { get; }
        Selection Selection { get; }
        event ApplicationEvents4_DocumentBeforeSaveEventHandler DocumentBeforeSave;
        event ApplicationEvents4_DocumentChangeEventHandler DocumentChange;
    }

    public interface Document
    {
        Application Application { get; }
        Window ActiveWindow { get; }
        bool Saved { get; set; }
        Range Content { get; }
        Bookmarks Bookmarks { get; }
    }

    public interface Window
    {
    }

    [TypeIdentifier("00020905-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Word.WdUnits")]
    public enum WdUnits
    {
        wdCharacter = 1,
    }
}
