/*
 * Drives the Upload submenu through a LibraryWindow. A test writes sites and files with SetSites
 * and WriteFile, selects library entities, and opens the menu. It then reads the title, position,
 * separators, entries and enabled flags, or clicks an entry and collects the names or texts of
 * what was shown. Sites and files are set up before the menu is opened, because the assertions
 * check what the opened menu reports about them.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EvmeDex.Host;
using EvmeDex.UploadPlugin.Model;
using Microsoft.Win32;
using Xunit;

namespace EvmeDex.UploadPlugin.Tests
{
    /// <summary>The Upload submenu and its commands, driven as the library window drives HDPlugin.</summary>
    public class HDPluginTests : PluginTest
    {
        [Fact]
        public void MenuIsBuiltFromTheSitesAndTheFlattenedSelection()
        {
            // SetSites takes name and location pairs: Zeta with a web address and Alpha with the
            // test folder. The menu is expected to list them by name, Alpha before Zeta.
            SetSites("Zeta", "http://zeta.example/upload", "Alpha", Dir);
            string letter = WriteFile(@"Lib/Letter.docx");
            string memo = WriteFile(@"Lib/Sub/Memo.docx");
            // Other is an entity with no file, and Letter is placed under it pointing at the same
            // file. The letter is therefore reached three ways: through the Lib folder, through
            // Other, and by selecting it directly.
            var other = new ManagedLibraryEntity("Other", null, null);
            new ManagedLibraryEntity("Letter", letter, other);

            var window = new LibraryWindow()
                .Select(ManagedLibraryEntity.FromPath(Path.Combine(Dir, "Lib")), other, ManagedLibraryEntity.FromPath(letter))
                .OpenMenu();

            Assert.Equal("Upload", window.Title);
            Assert.Equal(3, window.Position);
            Assert.True(window.SeparatorBefore && window.SeparatorAfter);
            // Entries and Enabled line up index by index, so the two separators are the only
            // disabled entries.
            Assert.Equal(new[] { "Alpha", "Zeta", "-", "Save Locally", "-", "Edit Upload Sites..." }, window.Entries);
            Assert.Equal(new[] { true, true, false, true, false, true }, window.Enabled);

            // Folders are walked breadth-first; the file reached three times is one entry with
            // each of its library paths.
            var selected = Field<List<LibraryEntry>>(window.Plugin, "_selectedLibraryEntries");
            Assert.Equal(new[] { letter, memo }, selected.Select(e => e.FilePath));
            // The three library paths are joined with '|': "Lib" from the folder, "Other" from the
            // entity, and an empty last path from the direct selection.
            Assert.Equal("Lib|Other|", selected[0].HDLibraryPath);
            // Memo is reached only through the Lib\Sub folder, so it has one path and no '|'.
            Assert.Equal(@"Lib\Sub", selected[1].HDLibraryPath);
        }

        [Fact]
        public void NothingSelectedGivesNoMenu()
        {
            var window = new LibraryWindow().OpenMenu();
            // With nothing selected, no submenu is added, so Title stays null.
            Assert.Null(window.Title);
        }

        [Theory]
        [InlineData("no component file", "Save Locally", "is missing its associated component file")]
        [InlineData("missing file", "Save Locally", "The selected file cannot be found")]
        [InlineData("missing site folder", "Folder", "associated with the upload site \"Folder\" no longer exists")]
        [InlineData("text file", "Save Locally", "The \"Save Locally\" command applies only to templates")]
        [InlineData("no sdk", "Save Locally", "The Microsoft Silverlight 5 SDK is required")]
        public void CommandReportsWhyTheSelectionCannotBeUploaded(string problem, string entry, string message)
        {
            string template = WriteFile("Letter.docx");
            WriteFile("Letter.cmp", "ServerEnabled=true");
            // Letter.docx with Letter.cmp beside it is the sound template, and each problem swaps
            // in one fault. Memo.docx has no .cmp, Gone.txt is never written, and notes.txt is not
            // a template.
            string selected = problem == "no component file" ? WriteFile("Memo.docx")
                : problem == "missing file" ? Path.Combine(Dir, "Gone.txt")
                : problem == "text file" ? WriteFile("notes.txt")
                : template;
            // Except for the missing-folder case, the site points at Dir itself, because
            // Path.Combine(Dir, "") gives Dir. In that case it points at a "gone" subfolder that
            // is never created.
            SetSites("Folder", Path.Combine(Dir, problem == "missing site folder" ? "gone" : ""));
            if (problem == "no sdk")
                Registry.LocalMachine.DeleteSubKeyTree(SdkKey);

            var window = new LibraryWindow().Select(ManagedLibraryEntity.FromPath(selected)).OpenMenu();
            var shown = window.Click(entry);

            // Each faulty selection must show exactly one message, and that message must contain
            // the expected text.
            Assert.Single(shown);
            Assert.Contains(message, shown[0]);
        }

        [Fact]
        public void EditSitesOpensTheSiteListAtItsSavedSizeAndSavesTheSize()
        {
            SetSites("Alpha", Dir);
            // A saved width of 600 is stored first, so the dialog is expected to open at that
            // width.
            HelperClass.SaveUploadSitesListDlgDimensions(600, 300);
            int listed = -1, width = -1;

            var window = new LibraryWindow().Select(ManagedLibraryEntity.FromPath(WriteFile("notes.txt"))).OpenMenu();
            // The callback runs while the dialog is up. It counts the listed sites, reads the
            // width, resizes the dialog to 640 and closes it, so the size saved on close can be
            // checked.
            var shown = window.Click("Edit Upload Sites...", form =>
            {
                listed = Field<ListBox>(form, "SitesListBox").Items.Count;
                width = form.Width;
                form.Width = 640;
                form.Close();
            });

            // Only the site list dialog is shown, with no message box, even though the selection
            // is a text file.
            Assert.Equal(new[] { "PublishingSitesListDialog" }, shown);
            Assert.Equal(1, listed);
            Assert.Equal(600, width);
            int savedWidth, savedHeight;
            Assert.True(HelperClass.GetUploadSitesListDlgDimensions(out savedWidth, out savedHeight));
            // The saved width is the one set before closing, 640, not the 600 the dialog opened
            // with.
            Assert.Equal(640, savedWidth);
        }
    }
}
