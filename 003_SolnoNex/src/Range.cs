/*
 * Wraps a Word range behind IRange. Start, End and Select pass straight through to Word, and
 * Bookmarks exposes only those bookmarks in the range whose names begin with Util.BookmarkPrefix,
 * each wrapped in a Bookmark.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Word = Microsoft.Office.Interop.Word;

namespace SolnoNex
{
    // Implements the generic range interface using the Word range object.
    public class Range : IRange
    {
        private Word.Range _range;

        public Range(Word.Range range)
        {
            _range = range;
        }

        public int Start
        {
            get
            {
                return _range.Start;
            }
            set
            {
                _range.Start = value;
            }
        }

        public int End
        {
            get
            {
                return _range.End;
            }
            set
            {
                _range.End = value;
            }
        }

        public void Select()
        {
            _range.Select();
        }

        public IEnumerable<IBookmark> Bookmarks
        {
            get
            {
                // The query is deferred, so Word's bookmark collection is read and filtered anew
                // each time the result is enumerated, not when the property is read.
                var filteredBookmarks = from bookmark in _range.Bookmarks.Cast<Word.Bookmark>()
                                        where bookmark.Name.StartsWith(Util.BookmarkPrefix)
                                        select new Bookmark(bookmark);
                return filteredBookmarks;
            }
        }
    }
}
