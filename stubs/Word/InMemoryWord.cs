// Stand-in for the Word word processor itself (the host program, not rebuilt here): an in-memory application
// whose documents are plain text with bookmarks and a selection, with ranges that move as Word documents it
// (by characters, the only unit the add-in uses). Compiled into SolnoNex, since it implements the embedded
// ([TypeIdentifier]) interop interfaces.
namespace WordStandIn
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using Word = Microsoft.Office.Interop.Word;

    public class WordApplication : Word.Application
    {
        private readonly List<WordDocument> _documents = new List<WordDocument>();
        private WordDocument _activeDocument;

        public WordApplication()
        {
            ShowWindowsInTaskbar = true;
            MacrosRun = new List<string>();
        }

        public bool ShowWindowsInTaskbar { get; set; }

        public Word.Documents Documents
        {
            get { return new WordDocuments(_documents); }
        }

        public Word.Document ActiveDocument
        {
            get
            {
                if (_activeDocument == null)
                {
                    throw new COMException("This command is not available because no document is open.");
                }
                return _activeDocument;
            }
        }

        public Word.Selection Selection
        {
            get { return ((WordDocument)ActiveDocument).Selection; }
        }

        public event Word.ApplicationEvents4_DocumentBeforeSaveEventHandler DocumentBeforeSave;
        public event Word.ApplicationEvents4_DocumentChangeEventHandler DocumentChange;

        /// <summary>
        /// Opens a new, unsaved document holding text and makes it the active one.
        /// </summary>
        public WordDocument Add(string text)
        {
            var document = new WordDocument(this, text);
            _documents.Add(document);
            _activeDocument = document;
            if (DocumentChange != null)
            {
                DocumentChange();
            }
            return document;
        }

        /// <summary>
        /// Saves a document: DocumentBeforeSave may cancel it, otherwise the document is clean.
        /// </summary>
        public void Save(WordDocument document)
        {
            bool saveAsUI = false, cancel = false;
            if (DocumentBeforeSave != null)
            {
                DocumentBeforeSave(document, ref saveAsUI, ref cancel);
            }
            document.Saved = document.Saved || !cancel;
        }

        /// <summary>
        /// The template's macros are not here: Run (reached late-bound) records the macro's name.
        /// </summary>
        public List<string> MacrosRun { get; private set; }

        public void Run(string MacroName, params object[] args)
        {
            MacrosRun.Add(MacroName);
        }
    }

    public class WordDocuments : Word.Documents
    {
        private readonly List<WordDocument> _documents;

        internal WordDocuments(List<WordDocument> documents)
        {
            _documents = documents;
        }

        public int Count
        {
            get { return _documents.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return _documents.GetEnumerator();
        }
    }

    public class WordWindow : Word.Window
    {
    }

    public class WordDocument : Word.Document
    {
        internal readonly List<WordBookmark> BookmarkList = new List<WordBookmark>();
        private int _selectionStart, _selectionEnd;

        internal WordDocument(WordApplication application, string text)
        {
            Application = application;
            Text = text;
            ActiveWindow = new WordWindow();
        }

        public string Text { get; private set; }
        public Word.Application Application { get; private set; }
        public Word.Window ActiveWindow { get; private set; }
        public bool Saved { get; set; }

        public Word.Range Content
        {
            get { return Range(0, Text.Length); }
        }

        public Word.Bookmarks Bookmarks
        {
            get { return new WordBookmarks(this, BookmarkList); }
        }

        public Word.Selection Selection
        {
            get { return new WordSelection(Range(_selectionStart, _selectionEnd)); }
        }

        internal WordRange Range(int start, int end)
        {
            return new WordRange(this, start, end);
        }

        public string[] BookmarkNames
        {
            get { return BookmarkList.Select(bm => bm.Name).ToArray(); }
        }

        /// <summary>
        /// What the user does in Word: marks text with a bookmark of their own.
        /// </summary>
        public void AddBookmark(string name, int start, int end)
        {
            object range = Range(start, end);
            Bookmarks.Add(name, ref range);
        }

        /// <summary>
        /// Raised whenever the selection is set; the host item of the document passes it on.
        /// </summary>
        public event EventHandler SelectionChange;

        public void Select(int start, int end)
        {
            _selectionStart = start;
            _selectionEnd = end;
            if (SelectionChange != null)
            {
                SelectionChange(this, EventArgs.Empty);
            }
        }
    }

    public class WordSelection : Word.Selection
    {
        private readonly WordRange _range;

        internal WordSelection(WordRange range)
        {
            _range = range;
        }

        /// <summary>
        /// A new range on every read: moving it leaves the selection where it is.
        /// </summary>
        public Word.Range Range
        {
            get { return _range.Duplicate; }
        }
    }

    public class WordBookmark : Word.Bookmark
    {
        private readonly WordDocument _document;

        internal WordBookmark(WordDocument document, string name, int start, int end)
        {
            _document = document;
            Name = name;
            Start = start;
            End = end;
        }

        public string Name { get; private set; }
        internal int Start { get; private set; }
        internal int End { get; private set; }

        public Word.Range Range
        {
            get { return _document.Range(Start, End); }
        }

        public void Delete()
        {
            _document.BookmarkList.Remove(this);
            _document.Saved = false;
        }
    }

    /// <summary>
    /// The bookmarks of a document, or of a range; names are matched without regard to case.
    /// </summary>
    public class WordBookmarks : Word.Bookmarks
    {
        private readonly WordDocument _document;
        private readonly List<WordBookmark> _bookmarks;

        internal WordBookmarks(WordDocument document, List<WordBookmark> bookmarks)
        {
            _document = document;
            _bookmarks = bookmarks;
        }

        /// <summary>
        /// Walks the live collection by index, as Word does: a bookmark deleted during the walk moves the
        /// next one into its place, and that one is passed over.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < _bookmarks.Count; i++)
            {
                yield return _bookmarks[i];
            }
        }

        public Word.Bookmark this[object Index]
        {
            get
            {
                WordBookmark bookmark = _bookmarks.FirstOrDefault(bm => string.Equals(bm.Name, (string)Index, StringComparison.OrdinalIgnoreCase));
                if (bookmark == null)
                {
                    throw new COMException("The requested member of the collection does not exist.");
                }
                return bookmark;
            }
        }

        /// <summary>
        /// Adds the bookmark to the document; an existing bookmark of that name is moved.
        /// </summary>
        public Word.Bookmark Add(string Name, ref object Range)
        {
            var range = (Word.Range)Range;
            _document.BookmarkList.RemoveAll(bm => string.Equals(bm.Name, Name, StringComparison.OrdinalIgnoreCase));
            var bookmark = new WordBookmark(_document, Name, range.Start, range.End);
            _document.BookmarkList.Add(bookmark);
            _document.Saved = false;
            return bookmark;
        }

        public bool Exists(string Name)
        {
            return _bookmarks.Any(bm => string.Equals(bm.Name, Name, StringComparison.OrdinalIgnoreCase));
        }
    }

    public class WordRange : Word.Range
    {
        private readonly WordDocument _document;
        private int _start, _end;

        internal WordRange(WordDocument document, int start, int end)
        {
            _document = document;
            _start = start;
            _end = end;
        }

        public string Text
        {
            get { return _document.Text.Substring(_start, _end - _start); }
            set { throw new NotSupportedException("The add-in never writes document text."); }
        }

        /// <summary>
        /// Start and End stay in the document and in order: moving one past the other drags it along.
        /// </summary>
        public int Start
        {
            get { return _start; }
            set { _start = Clamp(value); _end = Math.Max(_start, _end); }
        }

        public int End
        {
            get { return _end; }
            set { _end = Clamp(value); _start = Math.Min(_start, _end); }
        }

        public Word.Range Duplicate
        {
            get { return _document.Range(_start, _end); }
        }

        /// <summary>
        /// The bookmarks that overlap the range, or that hold it when it is collapsed, in document order.
        /// </summary>
        public Word.Bookmarks Bookmarks
        {
            get
            {
                return new WordBookmarks(_document, _document.BookmarkList
                    .Where(bm => bm.Start < _end && _start < bm.End || _start == _end && bm.Start <= _start && _start < bm.End)
                    .OrderBy(bm => bm.Start).ToList());
            }
        }

        public Word.Find Find
        {
            get { return new WordFind(this); }
        }

        public void Select()
        {
            _document.Select(_start, _end);
        }

        public void Collapse(ref object Direction)
        {
            if (Direction != Type.Missing && Convert.ToInt32(Direction) == (int)Word.WdCollapseDirection.wdCollapseEnd)
            {
                _start = _end;
            }
            else
            {
                _end = _start;
            }
        }

        /// <summary>
        /// Collapses the range and moves it; collapsing a range that is not collapsed counts as one unit.
        /// </summary>
        public int Move(ref object Unit, ref object Count)
        {
            int count = CountOf(Count, 1), moved = 0;
            if (count != 0 && _start != _end)
            {
                moved = Math.Sign(count);
                count -= moved;
                object direction = moved > 0 ? Word.WdCollapseDirection.wdCollapseEnd : Word.WdCollapseDirection.wdCollapseStart;
                Collapse(ref direction);
            }
            int target = Clamp(_start + count);
            moved += target - _start;
            _start = _end = target;
            return moved;
        }

        public int MoveStart(ref object Unit, ref object Count)
        {
            int old = _start;
            Start = _start + CountOf(Count, 1);
            return _start - old;
        }

        public int MoveEnd(ref object Unit, ref object Count)
        {
            int old = _end;
            End = _end + CountOf(Count, 1);
            return _end - old;
        }

        public int MoveStartUntil(ref object Cset, ref object Count)
        {
            int old = _start;
            Start = Until((string)Cset, CountOf(Count, (int)Word.WdConstants.wdForward), _start);
            return _start - old;
        }

        public int MoveEndUntil(ref object Cset, ref object Count)
        {
            int old = _end;
            End = Until((string)Cset, CountOf(Count, (int)Word.WdConstants.wdForward), _end);
            return _end - old;
        }

        /// <summary>
        /// Where a move from position stops: forward at the first character of cset, backward just
        /// after one; where none lies within count characters, the position does not change.
        /// </summary>
        private int Until(string cset, int count, int position)
        {
            string text = _document.Text;
            for (int i = position; count > 0 && i < text.Length && i < position + count; i++)
            {
                if (cset.IndexOf(text[i]) >= 0) return i;
            }
            for (int i = position - 1; count < 0 && i >= 0 && i >= position + count; i--)
            {
                if (cset.IndexOf(text[i]) >= 0) return i + 1;
            }
            return position;
        }

        private int Clamp(int position)
        {
            return Math.Max(0, Math.Min(_document.Text.Length, position));
        }

        private static int CountOf(object count, int missing)
        {
            return count == Type.Missing ? missing : Convert.ToInt32(count);
        }

        internal void Set(int start, int end)
        {
            _start = start;
            _end = end;
        }

        internal string DocumentText
        {
            get { return _document.Text; }
        }
    }

    /// <summary>
    /// Finds one string, forward or backward, and stops at the end of what it searches (wdFindStop):
    /// a collapsed range searches on to the end (or back to the start) of the document, any other
    /// range only itself. When found, the range becomes the found text.
    /// </summary>
    public class WordFind : Word.Find
    {
        private readonly WordRange _range;

        internal WordFind(WordRange range)
        {
            _range = range;
        }

        public bool Execute(ref object FindText, ref object MatchCase, ref object MatchWholeWord, ref object MatchWildcards, ref object MatchSoundsLike, ref object MatchAllWordForms, ref object Forward, ref object Wrap, ref object Format, ref object ReplaceWith, ref object Replace, ref object MatchKashida, ref object MatchDiacritics, ref object MatchAlefHamza, ref object MatchControl)
        {
            string find = (string)FindText, text = _range.DocumentText;
            bool forward = Forward == Type.Missing || (bool)Forward;
            int from = _range.Start, to = _range.End;
            if (from == to)
            {
                if (forward) to = text.Length; else from = 0;
            }
            int found = to - from < find.Length ? -1
                : forward ? text.IndexOf(find, from, to - from, StringComparison.Ordinal)
                : text.LastIndexOf(find, to - 1, to - from, StringComparison.Ordinal);
            if (found < 0)
            {
                return false;
            }
            _range.Set(found, found + find.Length);
            return true;
        }
    }
}
