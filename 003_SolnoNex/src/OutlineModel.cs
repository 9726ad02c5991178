/*
 * Builds a tree of outline nodes from «…» fields typed into a Word document and ties each field to
 * a Word bookmark so it can be found and selected again. RefreshOutline deletes the previous
 * outline bookmarks and scans the text from the start with RecursiveFindFields. That scan nests
 * fields between If, Repeat or Span and their Else or End, and bookmarks every field through
 * CreateBookmark. The refresh then publishes the tree and the variable names and raises
 * OutlineRefreshed. BookmarkAtCursorPosition walks backward with FindPreviousField to map the
 * cursor to a bookmark, and in one case it reads the tree kept by the last refresh. BeforeSave
 * strips the bookmarks before a save and queues a rebuild for afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Interop.Word;
using System.Collections.ObjectModel;
using Word = Microsoft.Office.Interop.Word;
using System.Windows.Threading;

namespace SolnoNex
{
    public class OutlineModel : IOutlineModel
    {
        /// <summary>
        /// VSTO wrapper for the document; it supplies the SelectionChange event, the Saved flag and
        /// the bookmark collection used throughout.
        /// </summary>
        private Microsoft.Office.Tools.Word.Document _doc;

        public OutlineModel(Word.Document doc)
        {
            // Globals.Factory must already be set when a model is built, since the wrapper is
            // obtained through it.
            _doc = Globals.Factory.GetVstoObject(doc);
            _doc.SelectionChange += _doc_SelectionChange;
            // ShowVariables is read only while a refresh builds nodes, so a later change takes
            // effect from the next RefreshOutline.
            ShowVariables = true;
        }

        private void _doc_SelectionChange(object sender, Microsoft.Office.Tools.Word.SelectionEventArgs e)
        {
            if (SelectionChanged != null)
            {
                // Word's selection change is passed on as a plain event with empty arguments.
                SelectionChanged(this, EventArgs.Empty);
            }
        }

        public event EventHandler SelectionChanged;

        public event EventHandler<OutlineRefreshedEventArgs> OutlineRefreshed;

        /// <summary>
        /// Null until the first RefreshOutline, then replaced with a new collection on each refresh
        /// rather than edited in place.
        /// </summary>
        public ObservableCollection<OutlineNode> OutlineNodes { get; private set; }

        public SortedSet<string> VariableNames { get; private set; }

        public bool IsActive
        {
            // Compares the application's active document with the interop object behind this
            // wrapper.
            get { return _doc.Application.ActiveDocument == _doc.InnerObject; }
        }

        public bool ShowVariables { get; set; }

        public IRange Selection
        {
            get { return new Range(_doc.Application.Selection.Range); }
        }

        public void RefreshOutline()
        {
            // Adding and deleting bookmarks marks the document as changed. The flag is captured
            // here and restored in finally, so a refresh alone never leaves the document looking
            // unsaved, even when the scan throws.
            bool isSaved = _doc.Saved;
            try
            {
                ClearBookmarks();

                // Scanning starts from a collapsed range at the very start of the content.
                Word.Range workingRange = _doc.Content;
                object collapseStart = Word.WdCollapseDirection.wdCollapseStart;
                workingRange.Collapse(ref collapseStart);
                ObservableCollection<OutlineNode> outlineNodes = new ObservableCollection<OutlineNode>();
                SortedSet<string> variableNames = new SortedSet<string>();
                Word.Range fieldRange;
                // Only the filled collections matter here; the return value and the final
                // fieldRange are not used.
                RecursiveFindFields(null, workingRange, outlineNodes, variableNames, out fieldRange);
                // The properties are set before the event is raised, so handlers that read the
                // model see the new tree.
                OutlineNodes = outlineNodes;
                VariableNames = variableNames;
                if (OutlineRefreshed != null)
                {
                    OutlineRefreshed(this, new OutlineRefreshedEventArgs(outlineNodes, variableNames));
                }
            }
            finally
            {
                _doc.Saved = isSaved;
            }
        }

        public void BeforeSave()
        {
            // Only a document with unsaved changes is handled. Its bookmarks are removed now so
            // they are not written out, and the rebuild is queued on the dispatcher so it runs
            // after the current call returns.
            if (!_doc.Saved)
            {
                ClearBookmarks();
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate
                {
                    try
                    {
                        // Saved being true at that point shows the save went through. Otherwise
                        // the document stays without outline bookmarks until the next
                        // RefreshOutline.
                        if (_doc.Saved)
                        {
                            RefreshOutline();
                        }
                    }
                    catch (Exception)
                    {
                    }
                }));
            }
        }

        public bool BookmarkExists(string bookmarkName)
        {
            return _doc.Bookmarks.Exists(bookmarkName);
        }

        /// <summary>
        /// Returns null when the bookmark is gone, for instance deleted with its field.
        /// </summary>
        public IBookmark GetBookmark(string bookmarkName)
        {
            return BookmarkExists(bookmarkName) ? new Bookmark(_doc.Bookmarks[bookmarkName]) : null;
        }

        /// <summary>
        /// Selects the field that the bookmark marks, with its closing ».
        /// </summary>
        public void SelectBookmark(string bookmarkName)
        {
            // No existence check is made here, so callers holding a name that may be gone should
            // test it with BookmarkExists or use GetBookmark.
            _doc.Bookmarks[bookmarkName].Range.Select();
        }

        public string BookmarkAtCursorPosition
        {
            get
            {
                Word.Range range = _doc.Application.Selection.Range;
                // If the selection holds an outline bookmark, the search starts at that bookmark's
                // end, so the field under the cursor is the first one met when walking back.
                Word.Bookmark bookmark = range.Bookmarks.Cast<Word.Bookmark>().FirstOrDefault(bm => bm.Name.StartsWith(Util.BookmarkPrefix));
                if (bookmark != null)
                {
                    range = bookmark.Range;
                    object collapseEnd = Word.WdCollapseDirection.wdCollapseEnd;
                    range.Collapse(ref collapseEnd);
                }

                // endLevel counts End fields passed but not yet matched by their opening field,
                // i.e. closed blocks lying between the cursor and the current field.
                int endLevel = 0;
                while (FindPreviousField(range))
                {
                    switch (Util.GetOutlineNodeType(range.Text))
                    {
                        case OutlineNodeType.If:
                        case OutlineNodeType.Repeat:
                        case OutlineNodeType.Span:
                            // Example: fields «Repeat r» «v» «If c» «w» «End» followed by the
                            // cursor. Walking back, End raises endLevel to 1 and «w» is passed
                            // over. «If c» is then met at level 1, so the cursor sits after that
                            // closed block, and the answer is the block enclosing it, Repeat r,
                            // taken as the If node's Parent.
                            if (endLevel <= 1)
                            {
                                bookmark = range.Bookmarks.Cast<Word.Bookmark>().FirstOrDefault(bm => bm.Name.StartsWith(Util.BookmarkPrefix));
                                if (bookmark != null)
                                {
                                    // At level 0 the cursor lies inside this block or on its
                                    // opening field, so the block itself is the answer.
                                    if (endLevel == 0)
                                    {
                                        return bookmark.Name;
                                    }
                                    else if (endLevel == 1)
                                    {
                                        FindOutlineNodeState state = new FindOutlineNodeState(bookmark.Name);
                                        // This lookup reads OutlineNodes, so it depends on an
                                        // earlier RefreshOutline.
                                        Util.VisitOutlineNodes(OutlineNodes, Util.FindOutlineNodeVisitor, 0, state);
                                        if (state.FoundOutlineNode != null)
                                        {
                                            if (state.FoundOutlineNode.Parent == null)
                                            {
                                                // A top-level block has no enclosing block, so no
                                                // bookmark is returned.
                                                return null;
                                            }
                                            else
                                            {
                                                return state.FoundOutlineNode.Parent.BookmarkName;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // This opener matches one of several nested End fields, so one
                                // level is closed off.
                                endLevel--;
                            }
                            break;
                        case OutlineNodeType.End:
                            endLevel++;
                            break;
                        default:
                            // Any other field, Else included, is returned only when no unmatched
                            // End lies between it and the cursor, making it the nearest field at
                            // the cursor's level.
                            if (endLevel == 0)
                            {
                                bookmark = range.Bookmarks.Cast<Word.Bookmark>().FirstOrDefault(bm => bm.Name.StartsWith(Util.BookmarkPrefix));
                                if (bookmark != null)
                                {
                                    return bookmark.Name;
                                }
                            }
                            break;
                    }
                }

                // The start of the document was reached without a match.
                return null;
            }
        }

        /// <summary>
        /// Scans forward from range, appending the fields at this nesting level to outlineNodes and
        /// recursing into blocks. It returns true when it stops at an Else or End and leaves that
        /// field's text in fieldRange for the caller; it returns false once no further « exists,
        /// which ends the loop at every caller level. range is advanced in place, so a caller
        /// continues after whatever its recursion consumed.
        /// </summary>
        private bool RecursiveFindFields(OutlineNode parent, Word.Range range, IList<OutlineNode> outlineNodes, ISet<string> variableNames, out Word.Range fieldRange)
        {
            bool result = true;
            fieldRange = null;
            while (result)
            {
                object startMarker = "«";
                object searchForward = true;
                object wdFindStop = Word.WdFindWrap.wdFindStop;
                object matchCase = Type.Missing;
                object matchWholeWord = Type.Missing;
                object missing = Type.Missing;
                // On success Find moves range onto the found «; wdFindStop ends the search at the
                // document end instead of wrapping.
                if (!range.Find.Execute(ref startMarker, ref matchCase, ref matchWholeWord, ref missing, ref missing, ref missing, ref searchForward, ref wdFindStop, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing))
                {
                    break;
                }

                object collapseEnd = Word.WdCollapseDirection.wdCollapseEnd;
                range.Collapse(ref collapseEnd);
                object character = Word.WdUnits.wdCharacter;
                object one = 1;
                // Takes in the one character after the «; a count below 1 means the « was the last
                // character, and the search just continues.
                int count = range.MoveEnd(ref character, ref one);
                if (count == 1)
                {
                    // A doubled «« is passed over as a whole and never opens a field;
                    // FindPreviousField keeps the same rule.
                    if (range.Text == "«")
                    {
                        object collapseAfter = Word.WdCollapseDirection.wdCollapseEnd;
                        range.Collapse(ref collapseAfter);
                    }
                    else
                    {
                        object collapseStart = Word.WdCollapseDirection.wdCollapseStart;
                        range.Collapse(ref collapseStart);
                        object endMarker = "»";
                        object forward = Word.WdConstants.wdForward;
                        // The end is extended up to the next ». Only a positive count, meaning at
                        // least one character between the markers, is taken as a field, and
                        // fieldRange then holds the text without either marker.
                        if (range.MoveEndUntil(ref endMarker, ref forward) > 0)
                        {
                            fieldRange = range.Duplicate;
                            object moveUnit = Word.WdUnits.wdCharacter;
                            object moveCount = 2;
                            // Steps the range past the field, so the next search and any recursive
                            // call start after it.
                            range.Move(ref moveUnit, ref moveCount);
                            switch (Util.GetOutlineNodeType(fieldRange.Text))
                            {
                                case OutlineNodeType.If:
                                    // first marks where this If group begins, so the End bookmark
                                    // can be given to the If node and to every Else node added
                                    // after it.
                                    int first = outlineNodes.Count;
                                    do
                                    {
                                        OutlineNode newNode = new OutlineNode(parent, fieldRange.Text, CreateBookmark(fieldRange));
                                        outlineNodes.Add(newNode);
                                        // The recursion returns at the Else or End that closes
                                        // this branch. An Else becomes a sibling node in the next
                                        // pass, and the following branch is built as its children.
                                        result = RecursiveFindFields(newNode, range, newNode.ChildNodes, variableNames, out fieldRange);
                                    } while (result && Util.GetOutlineNodeType(fieldRange.Text) == OutlineNodeType.Else);

                                    // Without a matching End (result false) these nodes keep a
                                    // null EndBookmarkName.
                                    if (result && fieldRange != null && Util.GetOutlineNodeType(fieldRange.Text) == OutlineNodeType.End)
                                    {
                                        string bookmarkName = CreateBookmark(fieldRange);
                                        for (int i = first; i < outlineNodes.Count; i++)
                                        {
                                            outlineNodes[i].EndBookmarkName = bookmarkName;
                                        }
                                    }
                                    break;
                                case OutlineNodeType.Repeat:
                                case OutlineNodeType.Span:
                                    OutlineNode blockNode = new OutlineNode(parent, fieldRange.Text, CreateBookmark(fieldRange));
                                    outlineNodes.Add(blockNode);
                                    result = RecursiveFindFields(blockNode, range, blockNode.ChildNodes, variableNames, out fieldRange);
                                    if (result && fieldRange != null && Util.GetOutlineNodeType(fieldRange.Text) == OutlineNodeType.End)
                                    {
                                        blockNode.EndBookmarkName = CreateBookmark(fieldRange);
                                    }
                                    break;
                                case OutlineNodeType.Else:
                                case OutlineNodeType.End:
                                    // Returning true hands this field to the caller, whose If,
                                    // Repeat or Span case decides what it closes.
                                    return true;
                                case OutlineNodeType.Variable:
                                    OutlineNode variableNode = new OutlineNode(parent, fieldRange.Text, CreateBookmark(fieldRange));
                                    variableNode.IsVisible = ShowVariables;
                                    outlineNodes.Add(variableNode);
                                    // Only the field's text part is stored; the sorted set keeps
                                    // each name once, however often it occurs.
                                    variableNames.Add(Util.GetOutlineNodeText(fieldRange.Text));
                                    break;
                                default:
                                    OutlineNode instructionNode = new OutlineNode(parent, fieldRange.Text, CreateBookmark(fieldRange));
                                    outlineNodes.Add(instructionNode);
                                    break;
                            }
                        }
                    }
                }
            }
            return false;
        }

        private string CreateBookmark(Word.Range range)
        {
            // Word bookmark names allow only letters, digits and underscores, so the GUID's
            // hyphens are replaced. The prefix is what ClearBookmarks and the cursor lookup use to
            // recognise outline bookmarks.
            string name = Util.BookmarkPrefix + Guid.NewGuid().ToString().Replace('-', '_');
            // The bookmark covers the field text plus its closing ». End is restored afterwards
            // because callers still read fieldRange.Text as the bare field text, as the Variable
            // case does.
            range.End++;
            object rangeBM = range;
            _doc.Bookmarks.Add(name, ref rangeBM);
            range.End--;
            return name;
        }

        private void ClearBookmarks()
        {
            // The live collection is copied first, since deleting from it while walking it would
            // pass over the bookmark that follows each deleted one.
            foreach (Word.Bookmark bookmark in _doc.Bookmarks.Cast<Word.Bookmark>().ToList())
            {
                // Only outline bookmarks are removed; any other bookmarks in the document remain.
                if (bookmark.Name.StartsWith(Util.BookmarkPrefix))
                {
                    bookmark.Delete();
                }
            }
        }

        /// <summary>
        /// Moves range back to the text of the nearest complete field before its start and returns
        /// true, with range then spanning the field text without markers. Returns false when no
        /// earlier field exists.
        /// </summary>
        private bool FindPreviousField(Word.Range range)
        {
            object collapseStart = Word.WdCollapseDirection.wdCollapseStart;
            range.Collapse(ref collapseStart);
            while (true)
            {
                object endMarker = "»";
                object searchForward = false;
                object wdFindStop = Word.WdFindWrap.wdFindStop;
                object matchCase = Type.Missing;
                object matchWholeWord = Type.Missing;
                object missing = Type.Missing;
                // Searches backward for a »; on success the range becomes that character.
                if (!range.Find.Execute(ref endMarker, ref matchCase, ref matchWholeWord, ref missing, ref missing, ref missing, ref searchForward, ref wdFindStop, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing))
                {
                    break;
                }

                object collapseFieldStart = Word.WdCollapseDirection.wdCollapseStart;
                // The range now sits just before the found ».
                range.Collapse(ref collapseFieldStart);

                bool found = false;
                object startMarker = "«";
                object backward = Word.WdConstants.wdBackward;
                // Searching backward leaves the start just after the nearest «, and the returned
                // count is negative when the start moved. The loop goes on while each « found
                // proves to be doubled.
                while (!found && range.MoveStartUntil(ref startMarker, ref backward) < 0)
                {
                    object character = Word.WdUnits.wdCharacter;
                    object back = -2;
                    // Stepping back two characters takes in the « and the one before it, to tell a
                    // single « from a doubled one.
                    int count = range.MoveStart(ref character, ref back);
                    // Only one step was possible, so the « is the document's first character; it
                    // counts as a field start and the start returns to just after it.
                    if (count == -1)
                    {
                        object unit = Word.WdUnits.wdCharacter;
                        object step = 1;
                        range.MoveStart(ref unit, ref step);
                        found = true;
                    }
                    else if (!range.Text.StartsWith("««"))
                    {
                        object unit = Word.WdUnits.wdCharacter;
                        object step = 2;
                        // The two characters are not ««, so the start returns to just after the
                        // single «.
                        range.MoveStart(ref unit, ref step);
                        found = true;
                    }
                }

                // A » inside the span means the found « does not open a field ending at the found
                // », so the search moves on.
                if (found && !range.Text.Contains("»"))
                {
                    return true;
                }

                object collapseEnd = Word.WdCollapseDirection.wdCollapseEnd;
                // Collapsing to the end leaves the position just before the found », so the next
                // backward search looks at earlier text.
                range.Collapse(ref collapseEnd);
            }
            return false;
        }
    }
}
