/*
 * Defines the outline model over a document: an observable tree of OutlineNode items, a sorted set
 * of variable names, and selection and bookmark access through the IRange and IBookmark
 * abstractions. It also defines the color enums used when loading palettes.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace SolnoNex
{
    public interface IOutlineModel
    {
        ObservableCollection<OutlineNode> OutlineNodes { get; }
        SortedSet<string> VariableNames { get; }
        event EventHandler SelectionChanged;
        event EventHandler<OutlineRefreshedEventArgs> OutlineRefreshed;

        bool IsActive { get; }
        bool ShowVariables { get; set; }

        IRange Selection { get; }

        void RefreshOutline();
        void BeforeSave();
        bool BookmarkExists(string bookmarkName);
        IBookmark GetBookmark(string bookmarkName);
        void SelectBookmark(string bookmarkName);

        string BookmarkAtCursorPosition { get; }
    }

    public interface IRange
    {
        int Start { get; set; }
        int End { get; set; }
        void Select();
        IEnumerable<IBookmark> Bookmarks { get; }
    }

    public interface IBookmark
    {
        string Name { get; }
        IRange Range { get; }
    }

    /// <summary>
    /// Each member's value is used as an array index in Util.GetStandardColors, and that array is
    /// sized by the member count.
    /// </summary>
    public enum StandardColor
    {
        Variable,
        If,
        Ask,
        Insert,
        Repeat,
        Span,
        Comment
    }

    public enum ColorOption
    {
        None,
        Regular,
        Nested,
        Sequential
    }
}
