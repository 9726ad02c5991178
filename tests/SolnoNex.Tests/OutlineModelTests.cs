/*
 * Exercises OutlineModel against the in-memory Word. It parses «…» fields into a tree of nodes,
 * marks each closed field with an HD_ bookmark, rebuilds those bookmarks on refresh, strips them
 * before a save and restores them through the dispatcher afterwards, and maps the cursor and
 * selection to bookmarks. The static constructor installs the factory once before any test builds
 * a model.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Threading;
using WordStandIn;
using Xunit;

namespace SolnoNex.Tests
{
    /// <summary>
    /// The outline of a document in the in-memory Word, made as ThisAddIn.ShowTaskPane makes it.
    /// </summary>
    public class OutlineModelTests
    {
        static OutlineModelTests()
        {
            // The host hands ThisAddIn its factory, which the constructor puts into Globals.Factory.
            typeof(OutlineModel).Assembly.GetType("SolnoNex.Globals")
                .GetProperty("Factory", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, new Microsoft.Office.Tools.Word.ApplicationFactory());
        }

        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own WordApplication
        /// and documents.
        /// </summary>
        private readonly WordApplication _word = new WordApplication();

        /// <summary>
        /// Refreshing once up front makes the nodes and bookmarks exist before any assertion.
        /// </summary>
        private OutlineModel Open(WordDocument doc)
        {
            var model = new OutlineModel(doc);
            model.RefreshOutline();
            return model;
        }

        private static string[] HdBookmarks(WordDocument doc)
        {
            // Only the model's bookmarks carry the HD_ prefix; user bookmarks such as "Mine" are
            // left out of the count.
            return doc.BookmarkNames.Where(n => n.StartsWith("HD_")).ToArray();
        }

        /// <summary>
        /// The text that a bookmark marks: a field's text and its closing ».
        /// </summary>
        private static string Field(WordDocument doc, OutlineModel model, string bookmarkName)
        {
            // A null name gives null, so a cursor outside every block compares equal to an
            // expected null.
            IRange range = bookmarkName == null ? null : model.GetBookmark(bookmarkName).Range;
            return range == null ? null : doc.Text.Substring(range.Start, range.End - range.Start);
        }

        private static void RunQueuedWork()
        {
            var frame = new DispatcherFrame();
            // The Background-priority callback ends the frame. PushFrame therefore pumps
            // everything queued at a higher priority, and anything queued earlier at Background,
            // before it returns.
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => frame.Continue = false));
            Dispatcher.PushFrame(frame);
        }

        [Fact]
        public void RefreshOutline_BuildsTheTreeOfBlocksAndSortedVariableNames()
        {
            // «« is escaped and «unclosed never closes, so neither becomes a field. Variable names
            // drop the :upper suffix, leave out the ASK name and repeat Name only once.
            var doc = _word.Add("Dear «Name», «IF Paid»thanks «ASK Amount»«ELSE»«REPEAT Items»«Item:upper»«END REPEAT»«END IF»"
                + "«SPAN Rows»«INSERT Footer»«END SPAN» «« not a field «Zeta» «Name» and «unclosed");
            OutlineModel model = Open(doc);

            Assert.Equal(new[] { "Name", "IF Paid", "ELSE", "SPAN Rows", "Zeta", "Name" }, model.OutlineNodes.Select(n => n.FieldText));
            Assert.Equal(new[] { "Item", "Name", "Zeta" }, model.VariableNames);
            OutlineNode ifNode = model.OutlineNodes[1], elseNode = model.OutlineNodes[2], span = model.OutlineNodes[3];
            Assert.Equal(OutlineNodeType.Ask, ifNode.ChildNodes.Single().NodeType);
            OutlineNode repeat = elseNode.ChildNodes.Single();
            Assert.Equal("Item", repeat.ChildNodes.Single().NodeText);
            Assert.Same(repeat, repeat.ChildNodes[0].Parent);
            Assert.Equal("INSERT Footer", span.ChildNodes.Single().FieldText);

            // Each field's bookmark holds its text and closing »; an IF and its ELSE share the END.
            Assert.Equal("IF Paid»", Field(doc, model, ifNode.BookmarkName));
            Assert.Equal("END IF»", Field(doc, model, ifNode.EndBookmarkName));
            Assert.Equal(ifNode.EndBookmarkName, elseNode.EndBookmarkName);
            Assert.Equal("END REPEAT»", Field(doc, model, repeat.EndBookmarkName));
            Assert.Equal("END SPAN»", Field(doc, model, span.EndBookmarkName));
            // Thirteen closed fields, counting each END, ELSE, ASK and both «Name»: one bookmark
            // each.
            Assert.Equal(13, HdBookmarks(doc).Length);
        }

        [Fact]
        public void RefreshOutline_LeavesAnUnclosedBlockWithoutEnd()
        {
            // An unclosed REPEAT is still a node, and the fields after it become its children.
            OutlineModel model = Open(_word.Add("«REPEAT Rows»«Cell»"));

            Assert.Null(model.OutlineNodes.Single().EndBookmarkName);
            Assert.Equal("Cell", model.OutlineNodes[0].ChildNodes.Single().NodeText);
        }

        [Fact]
        public void Refresh_ReplacesTheOldBookmarks_AndKeepsTheSavedState()
        {
            var doc = _word.Add("«IF A»«B»«END IF»");
            // A user bookmark outside the HD_ prefix must survive every refresh.
            doc.AddBookmark("Mine", 0, 1);
            OutlineModel model = Open(doc);
            string[] first = HdBookmarks(doc);
            // The document is marked saved so the test can show that refreshing bookmarks does not
            // make it dirty.
            doc.Saved = true;

            model.RefreshOutline();

            Assert.Equal(3, HdBookmarks(doc).Length);
            // The three new bookmarks carry new names, so no name from the first refresh still
            // exists.
            Assert.DoesNotContain(first, model.BookmarkExists);
            Assert.True(model.BookmarkExists("Mine"));
            Assert.True(doc.Saved);
        }

        [Fact]
        public void RefreshAndBeforeSave_ClearEveryOneOfSeveralConsecutiveBookmarks()
        {
            // Four fields with touching bookmarks; both refresh and BeforeSave must remove every
            // one, not skip neighbours.
            var doc = _word.Add("«A»«B»«C»«D»");
            OutlineModel model = Open(doc);

            model.RefreshOutline();
            Assert.Equal(4, HdBookmarks(doc).Length);
            model.BeforeSave();
            Assert.Empty(HdBookmarks(doc));
        }

        [Fact]
        public void BeforeSave_StripsTheBookmarksOfADirtyDocument_AndRebuildsThemOnceSaved()
        {
            var doc = _word.Add("«IF A»«B»«END IF»");
            OutlineModel model = Open(doc);
            int refreshed = 0;
            model.OutlineRefreshed += (s, e) => refreshed++;

            // A dirty document loses its bookmarks before the save. After the save, the queued
            // rebuild restores all three, raises OutlineRefreshed once and leaves the document
            // saved.
            model.BeforeSave();
            Assert.Empty(HdBookmarks(doc));
            _word.Save(doc);
            RunQueuedWork();

            Assert.Equal(3, HdBookmarks(doc).Length);
            Assert.Equal(1, refreshed);
            Assert.True(doc.Saved);
        }

        [Fact]
        public void BeforeSave_LeavesTheBookmarksStripped_WhenTheSaveDidNotHappen()
        {
            var doc = _word.Add("«A»");
            OutlineModel model = Open(doc);

            // Without a save, the queued work does not rebuild anything.
            model.BeforeSave();
            RunQueuedWork();

            Assert.Empty(HdBookmarks(doc));
        }

        [Fact]
        public void BeforeSave_LeavesACleanDocumentAlone()
        {
            var doc = _word.Add("«A»");
            OutlineModel model = Open(doc);
            doc.Saved = true;

            // A clean document skips stripping, so its single bookmark remains.
            model.BeforeSave();

            Assert.Single(HdBookmarks(doc));
        }

        [Theory]
        [InlineData("inside", "IF A»")]           // inside a block, after an escaped ««
        [InlineData("B»", "B»")]                  // on a field
        [InlineData("after-repeat", "IF A»")]     // after a closed inner block: its parent
        [InlineData("outside", null)]             // after a closed top-level block
        [InlineData("start", null)]               // before every field
        public void BookmarkAtCursorPosition_FindsTheBlockAroundTheCursor(string marker, string expectedField)
        {
            var doc = _word.Add("start «IF A»x ««END» inside «B» «REPEAT R»«C»«END REPEAT» after-repeat «END IF» outside");
            OutlineModel model = Open(doc);
            int at = doc.Text.IndexOf(marker);
            // A collapsed selection at the marker's first character stands for the cursor.
            doc.Select(at, at);

            Assert.Equal(expectedField, Field(doc, model, model.BookmarkAtCursorPosition));
        }

        [Fact]
        public void SelectBookmark_SelectsTheField_AndABookmarkGoneWithARefreshIsNull()
        {
            var doc = _word.Add("text «IF A»«B»«END IF»");
            OutlineModel model = Open(doc);
            int changes = 0;
            model.SelectionChanged += (s, e) => changes++;
            OutlineNode b = model.OutlineNodes[0].ChildNodes[0];

            // Selecting raises SelectionChanged once and covers the field text from just after «
            // through the bookmark's end.
            model.SelectBookmark(b.BookmarkName);

            Assert.Equal(1, changes);
            Assert.Equal(doc.Text.IndexOf("B»"), model.Selection.Start);
            Assert.Equal(b.BookmarkName, model.Selection.Bookmarks.Single().Name);
            Assert.Equal(model.Selection.End, model.GetBookmark(b.BookmarkName).Range.End);

            // The refresh gives bookmarks new names, so the old name no longer resolves and
            // GetBookmark returns null.
            model.RefreshOutline();

            Assert.False(model.BookmarkExists(b.BookmarkName));
            Assert.Null(model.GetBookmark(b.BookmarkName));
        }
    }
}
