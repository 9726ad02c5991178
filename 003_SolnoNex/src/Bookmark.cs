/*
 * Wraps a Word bookmark behind IBookmark, passing its name straight through and handing out its
 * Word range wrapped in a Range.
 */
using System;

using Word = Microsoft.Office.Interop.Word;

namespace SolnoNex
{
    // Implements the generic bookmark interface using the Word bookmark object.
    public class Bookmark : IBookmark
    {
        private Word.Bookmark _bookmark;

        public Bookmark(Word.Bookmark bookmark)
        {
            _bookmark = bookmark;
        }

        public string Name
        {
            get
            {
                return _bookmark.Name;
            }
        }

        public IRange Range
        {
            get
            {
                // Each read builds a new wrapper over the bookmark's current Word range.
                return new Range(_bookmark.Range);
            }
        }
    }
}
