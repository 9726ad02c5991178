/*
 * Declares a small local copy of the Word object model as COM interfaces, delegates and enums,
 * covering ranges, find, bookmarks, the selection, the document collection and two application
 * events. The Guid and TypeIdentifier attributes let the runtime match each declaration to Word's
 * type of the same identity, and each DispId routes a member to Word's dispatch entry, so none of
 * these values may change.
 */
namespace Microsoft.Office.Interop.Word
{
    using System.Reflection;
    using System.Runtime.InteropServices;

    [ComImport, TypeIdentifier, Guid("0002095E-0000-0000-C000-000000000046"), DefaultMember("Text")]
    public interface Range
    {
        /// <summary>
        /// Text is the default member and shares dispatch id 0, so reading the range as a value
        /// yields its text.
        /// </summary>
        string Text { [return: MarshalAs(UnmanagedType.BStr)] [DispId(0)] get; [param: In, MarshalAs(UnmanagedType.BStr)] [DispId(0)] set; }
        int Start { [DispId(3)] get; [param: In] [DispId(3)] set; }
        int End { [DispId(4)] get; [param: In] [DispId(4)] set; }
        /// <summary>
        /// Returns a new Range over the same span, which can be moved or collapsed without changing
        /// this one.
        /// </summary>
        Range Duplicate { [DispId(6)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        Bookmarks Bookmarks { [DispId(75)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        Find Find { [DispId(262)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(65535)]
        void Select();
        /// <summary>
        /// Direction takes a boxed WdCollapseDirection; the range shrinks to an insertion point at
        /// its start or end.
        /// </summary>
        [DispId(101)]
        void Collapse([In, Optional, MarshalAs(UnmanagedType.Struct)] ref object Direction);
        /// <summary>
        /// Unit and Count are optional ref objects, so callers pass boxed values or Type.Missing;
        /// the result is how many units the range actually moved.
        /// </summary>
        [DispId(109)]
        int Move([In, Optional, MarshalAs(UnmanagedType.Struct)] ref object Unit, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object Count);
        [DispId(110)]
        int MoveStart([In, Optional, MarshalAs(UnmanagedType.Struct)] ref object Unit, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object Count);
        [DispId(111)]
        int MoveEnd([In, Optional, MarshalAs(UnmanagedType.Struct)] ref object Unit, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object Count);
        /// <summary>
        /// Cset is a set of characters: the start moves until it reaches any of them, within the
        /// optional Count limit.
        /// </summary>
        [DispId(116)]
        int MoveStartUntil([In, MarshalAs(UnmanagedType.Struct)] ref object Cset, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object Count);
        [DispId(117)]
        int MoveEndUntil([In, MarshalAs(UnmanagedType.Struct)] ref object Cset, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object Count);
    }

    [ComImport, TypeIdentifier, Guid("000209B0-0000-0000-C000-000000000046")]
    public interface Find
    {
        /// <summary>
        /// Unused arguments are filled with Type.Missing, and Wrap takes a WdFindWrap value.
        /// Returns true on a match, and on success Word moves the searched range onto the matched
        /// text.
        /// </summary>
        [DispId(444)]
        bool Execute([In, Optional, MarshalAs(UnmanagedType.Struct)] ref object FindText, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object MatchCase, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object MatchWholeWord, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object MatchWildcards, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object MatchSoundsLike, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object MatchAllWordForms, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object Forward, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object Wrap, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object Format, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object ReplaceWith, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object Replace, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object MatchKashida, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object MatchDiacritics, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object MatchAlefHamza, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object MatchControl);
    }

    [ComImport, Guid("00020968-0000-0000-C000-000000000046"), TypeIdentifier, DefaultMember("Name")]
    public interface Bookmark
    {
        string Name { [return: MarshalAs(UnmanagedType.BStr)] [DispId(0)] get; }
        Range Range { [DispId(1)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(11)]
        void Delete();
    }

    [ComImport, Guid("00020967-0000-0000-C000-000000000046"), TypeIdentifier]
    public interface Bookmarks : System.Collections.IEnumerable
    {
        /// <summary>
        /// Dispatch id -4 is the standard new-enumerator entry; the custom marshaler turns Word's
        /// variant enumerator into a .NET IEnumerator, so foreach works over bookmarks.
        /// </summary>
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new System.Collections.IEnumerator GetEnumerator();
        /// <summary>
        /// Index is passed as a variant, so it accepts either a bookmark name or a 1-based
        /// position.
        /// </summary>
        Bookmark this[[In, MarshalAs(UnmanagedType.Struct)] object Index] { [DispId(0)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(5)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Bookmark Add([In, MarshalAs(UnmanagedType.BStr)] string Name, [In, MarshalAs(UnmanagedType.Struct), Optional] ref object Range);
        [DispId(6)]
        bool Exists([In, MarshalAs(UnmanagedType.BStr)] string Name);
    }

    [ComImport, TypeIdentifier, Guid("00020975-0000-0000-C000-000000000046"), DefaultMember("Text")]
    public interface Selection 
    {
        Range Range { [DispId(400)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    [ComImport, TypeIdentifier, Guid("0002096C-0000-0000-C000-000000000046"), DefaultMember("Item")]
    public interface Documents : System.Collections.IEnumerable
    {
        int Count { [DispId(2)] get; }
    }

    /// <summary>
    /// Cancel is passed in and out, so a handler that sets it to true stops the save.
    /// </summary>
    [TypeIdentifier("00020905-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Word.ApplicationEvents4_DocumentBeforeSaveEventHandler")]
    public delegate void ApplicationEvents4_DocumentBeforeSaveEventHandler([In, MarshalAs(UnmanagedType.Interface)] Document Doc, [In] ref bool SaveAsUI, [In, Out] ref bool Cancel);

    [TypeIdentifier("00020905-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Word.ApplicationEvents4_DocumentChangeEventHandler")]
    public delegate void ApplicationEvents4_DocumentChangeEventHandler();

    /// <summary>
    /// Values cross COM as plain integers and must equal Word's own; here start is 1 and end is 0.
    /// </summary>
    [TypeIdentifier("00020905-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Word.WdCollapseDirection")]
    public enum WdCollapseDirection
    {
        wdCollapseStart = 1,
        wdCollapseEnd = 0,
    }

    /// <summary>
    /// wdForward and wdBackward serve as move counts meaning as far as possible in that direction.
    /// </summary>
    [TypeIdentifier("00020905-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Word.WdConstants")]
    public enum WdConstants
    {
        wdUndefined = 9999999,
        wdToggle = 9999998,
        wdForward = 1073741823,
        wdBackward = -1073741823,
        wdAutoPosition = 0,
        wdFirst = 1,
        wdCreatorCode = 1297307460,
    }

    /// <summary>
    /// Wrap argument values for Find.Execute: stop at the end of the range, wrap around, or ask the
    /// user.
    /// </summary>
    [TypeIdentifier("00020905-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Word.WdFindWrap")]
    public enum WdFindWrap
    {
        wdFindStop = 0,
        wdFindContinue = 1,
        wdFindAsk = 2,
    }
}
