/*
 * Runs LibraryItemCollection.PrepareUpload over items added to one collection, reporting to a fake
 * IProgressContext that records each call. Afterwards the tests check the packages, manifests,
 * required files, errors and the order of progress calls. Templates are described by a .cmp file
 * written beside them, and their required files are written relative to it. The collection is
 * disposed at the end of each test so that its temporary package folder is removed.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using EvmeDex.UploadPlugin.Model;
using EvmeDex.UploadPlugin.Model.Interfaces;
using Xunit;

namespace EvmeDex.UploadPlugin.Tests
{
    /// <summary>LibraryItemCollection.PrepareUpload, as the upload window's view model runs it.</summary>
    public class PrepareUploadTests : PluginTest
    {
        /// <summary>
        /// Each call is recorded as a string so that the order can be asserted. CancelAfter counts
        /// down on every UpdateStatus, and Canceled becomes true once it reaches zero. For example,
        /// CancelAfter = 1 cancels right after the first item's status.
        /// </summary>
        private class Progress : IProgressContext
        {
            public readonly List<string> Calls = new List<string>();
            public int CancelAfter = int.MaxValue;
            public void UpdateProgress(double progress) { Calls.Add("progress " + progress); }
            public void UpdateStatus(int itemIndex) { Calls.Add("item " + itemIndex); CancelAfter--; }
            public void Finish() { Calls.Add("finish"); }
            public bool Canceled { get { return CancelAfter <= 0; } }
        }

        private readonly LibraryItemCollection _collection = new LibraryItemCollection();

        private LibraryItem Add(UploadItemType type, string path, string title)
        {
            // Every item gets "About " plus its title as its description, two library paths joined
            // by '|' ("Forms" and "Other\Forms"), and the collection's temporary package folder.
            var item = new LibraryItem(type, path, title, "About " + title, @"Forms|Other\Forms", _collection.TemporaryPackagePath, "");
            _collection.AddLibraryItem(item);
            return item;
        }

        public override void Dispose()
        {
            // The collection is disposed before the base cleanup, so the package folder it made is
            // removed, as the last test checks.
            _collection.ILibraryItemCollection_Dispose();
            base.Dispose();
        }

        [Fact]
        public void TemplatesArePackagedWithManifestsAndProblemsAreReported()
        {
            var letter = Add(UploadItemType.hdpkg, WriteFile("Letter.docx"), "Letter");
            // The .cmp holds key=value lines. Its RequiredFile names img/logo.png, which is
            // written next so that the package can take it.
            WriteFile("Letter.cmp", "ServerEnabled=true\nUseCustomInterview=true\nTemplateId=T1\nRequiredFile=img/logo.png");
            WriteFile("img/logo.png");
            var memo = Add(UploadItemType.hdpkg, WriteFile("Memo.docx"), "Memo");
            // Memo's required file is never written, so Memo ends in error.
            WriteFile("Memo.cmp", "TemplateId=T2\nRequiredFile=missing.png");
            var notes = Add(UploadItemType.File, WriteFile("notes.txt"), "Notes");
            var copy = Add(UploadItemType.hdpkg, WriteFile("copy/Letter.docx"), "Letter copy");
            WriteFile("copy/Letter.cmp", "ServerEnabled=true\nTemplateId=T1");
            // This item is a .cmp added on its own, and its .cmp has no UseCustomInterview line.
            var interview = Add(UploadItemType.hdpkg, WriteFile("Interview.cmp", "ServerEnabled=true\nTemplateId=T3"), "Interview");
            var progress = new Progress();

            // Five items are prepared, and the progress reported between 0 and 1 climbs by 1/5 =
            // 0.2 per item: 0.2, 0.4, 0.6, 0.8, 1.
            bool success = _collection.PrepareUpload(progress, 0, 1);

            // The result is false because at least one item, Memo, failed.
            Assert.False(success);
            // Each item reports its index before its progress. Finish is called once, after the
            // last item.
            Assert.Equal(new[] { "item 0", "progress 0.2", "item 1", "progress 0.4", "item 2", "progress 0.6", "item 3", "progress 0.8", "item 4", "progress 1", "finish" }, progress.Calls);

            Assert.True(letter.ServerIsEnabled && letter.UseInterviewComputation && letter.Error == "");
            using (var package = ZipFile.OpenRead(letter.PackageFileName))
                Assert.Equal(new[] { "Letter.docx", "Letter.cmp", "img/logo.png" }, package.Entries.Select(e => e.FullName));
            var manifest = XDocument.Load(letter.PackageManifestXmlFileName).Root;
            Assert.Equal("Letter", manifest.Element("Title").Value);
            Assert.Equal("About Letter", manifest.Element("Description").Value);
            // The '|'-joined library path is split into one LibraryPath element per path.
            Assert.Equal(new[] { "Forms", @"Other\Forms" }, manifest.Elements("LibraryPath").Select(e => e.Value));
            Assert.Equal(new[] { "Letter.docx", "Letter.cmp", "img/logo.png" }, manifest.Elements("File").Select(e => e.Value));

            // An item in error: no package, no required files, the reason in Error.
            Assert.Contains("missing.png\" cannot be found", memo.Error);
            Assert.Empty(memo.RequiredFiles);
            Assert.False(File.Exists(memo.PackageFileName));
            // A plain file needs only itself.
            Assert.Equal(new[] { notes.FileName }, notes.RequiredFiles);
            // An interview without the custom interview preference: no package, so the window shows its error.
            Assert.True(interview.RequiredFiles.Count == 0 && !File.Exists(interview.PackageFileName));

            // The two templates with Template ID T1 know each other, and each keeps its package.
            Assert.Same(copy, letter.OtherItemsWithSameTemplateId.Single());
            Assert.Same(letter, copy.OtherItemsWithSameTemplateId.Single());
            // Both copies are named Letter.docx and share the ID T1, yet each gets a package of
            // its own name.
            Assert.NotEqual(letter.PackageFileName, copy.PackageFileName);
            Assert.True(File.Exists(copy.PackageFileName));
        }

        [Fact]
        public void CancelStopsBeforeTheNextItem()
        {
            var first = Add(UploadItemType.File, WriteFile("a.txt"), "A");
            var second = Add(UploadItemType.File, WriteFile("b.txt"), "B");
            // With CancelAfter = 1, Canceled turns true after the first item's status.
            var progress = new Progress { CancelAfter = 1 };

            Assert.False(_collection.PrepareUpload(progress, 0, 1));

            // The first item still completes, reaching progress 0.5 of two items. No second status
            // follows, and Finish is not called on cancel.
            Assert.Equal(new[] { "item 0", "progress 0.5" }, progress.Calls);
            Assert.Single(first.RequiredFiles);
            // The second item was never prepared, so it has no required files.
            Assert.Empty(second.RequiredFiles);
        }

        [Fact]
        public void LockedFilesAreReportedAndDisposeRemovesThePackages()
        {
            var letter = Add(UploadItemType.hdpkg, WriteFile("Letter.docx"), "Letter");
            WriteFile("Letter.cmp", "ServerEnabled=true");
            // A single sound template prepares successfully, and nothing is locked yet.
            Assert.True(_collection.PrepareUpload(new Progress(), 0, 1));
            Assert.False(_collection.AnyDependentFilesAreLocked());

            // Opening the template with FileShare.None locks it against other programs for the
            // length of the using block.
            using (new FileStream(letter.FileName, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                Assert.True(_collection.AnyDependentFilesAreLocked());
            // The lock's reason is written to Error and is still there after the stream is closed.
            Assert.Contains("is in use by another program", letter.Error);

            _collection.ILibraryItemCollection_Dispose();
            // Disposing removes the whole temporary package folder.
            Assert.False(Directory.Exists(_collection.TemporaryPackagePath));
        }
    }
}
