/*
 * Edits the upload sites through the list and edit dialogs and checks the result in the registry
 * and the menu entries. Dialogs.Run invokes an action that opens a modal window and hands each
 * window that appears to a callback. Its result lists the texts that were shown. Nested Run calls
 * handle a dialog raised from within another, such as an edit dialog or a message box opened by a
 * button.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace EvmeDex.UploadPlugin.Tests
{
    /// <summary>The upload sites kept in HKCU, edited through the two dialogs.</summary>
    public class SiteListTests : PluginTest
    {
        /// <summary>
        /// The dialog's fields are filled and OK is clicked. The optional answer handles any window
        /// that OK raises.
        /// </summary>
        private static void EditSite(Form editDialog, string name, string url, System.Action<Form> answer = null)
        {
            var dialog = (EditPublishingSiteDialog)editDialog;
            dialog.SiteName = name;
            dialog.Url = url;
            Dialogs.Run(() => Dialogs.Click(dialog, "OkButton"), answer);
        }

        [Fact]
        public void SitesAreAddedEditedAndDeletedInTheRegistry()
        {
            SetSites("Beta", "http://beta.example/upload");
            string folder = Path.Combine(Dir, "out");
            Directory.CreateDirectory(folder);
            // The list opens over the current menu entries, which hold only Beta.
            var list = new PublishingSitesListDialog(ContextMenuList.Entries);
            string[] listedAfterAdd = null;

            Dialogs.Run(() => list.ShowDialog(), form =>
            {
                // The folder given for Alpha exists, so no question is asked. The list then shows
                // Alpha before Beta.
                Dialogs.Run(() => Dialogs.Click(form, "AddButton"), edit => EditSite(edit, "Alpha", folder));
                listedAfterAdd = Field<ListBox>(form, "SitesListBox").Items.Cast<object>().Select(o => o.ToString()).ToArray();
                // Edit acts on the selected site, which is Alpha after the add, and changes its
                // location to a web address.
                Dialogs.Run(() => Dialogs.Click(form, "EditButton"), edit => EditSite(edit, "Alpha", "http://alpha.example/upload"));
                Field<ListBox>(form, "SitesListBox").SelectedIndex = 1;
                // Index 1 is Beta. Delete asks for confirmation, which is answered Yes.
                Dialogs.Run(() => Dialogs.Click(form, "DeleteButton"), box => Dialogs.Press(box, "Yes"));
                form.Close();
            });

            Assert.Equal(new[] { "Alpha", "Beta" }, listedAfterAdd);
            var sites = UserValues(SitesKey);
            // Only Alpha remains in the registry, holding the edited address.
            Assert.Equal(new[] { "Alpha" }, sites.Keys);
            Assert.Equal("http://alpha.example/upload", sites["Alpha"]);
        }

        [Fact]
        public void AddingTheFirstSiteKeepsTheMenuLayout()
        {
            int selected;
            var entries = ContextMenuList.Entries;
            // With no sites yet, the new site goes in at index 0, ahead of the fixed Save Locally
            // and Edit entries and their separators.
            entries.AddEntry("Alpha", "http://alpha.example/upload", out selected);

            Assert.Equal(0, selected);
            Assert.Equal(new[] { "Alpha", "-", "Save Locally", "-", "Edit Upload Sites..." }, entries.Select(e => e.SiteName));
            // A fresh read of ContextMenuList.Entries gives the same names, so the added site is
            // kept.
            Assert.Equal(entries.Select(e => e.SiteName), ContextMenuList.Entries.Select(e => e.SiteName));
        }

        [Theory]
        [InlineData("bad web address", "http//example", null, false, "Enter a valid site name and location")]
        [InlineData("no name", "http://example.com/upload", null, false, "Enter a valid site name and location")]
        [InlineData("new folder, created", "new", "Yes", true, "does not exist, do you wish to create it?")]
        [InlineData("new folder, refused", "new", "No", false, "does not exist, do you wish to create it?")]
        public void EditDialogChecksTheSite(string site, string url, string answer, bool accepted, string message)
        {
            // "new" stands for a folder under Dir that does not exist yet.
            if (url == "new")
                url = Path.Combine(Dir, "new");
            var dialog = new EditPublishingSiteDialog(null);
            string[] shown = null;

            Dialogs.Run(() => dialog.ShowDialog(), form =>
            {
                // The fields are filled and OK is clicked while the dialog is up. Each message box
                // is answered with the given answer, or OK where none is given.
                shown = Dialogs.Run(() =>
                {
                    dialog.SiteName = site == "no name" ? "" : "Site";
                    dialog.Url = url;
                    Dialogs.Click(dialog, "OkButton");
                }, box => Dialogs.Press(box, answer ?? "OK")).ToArray();
                // After invalid input or a refused folder, the dialog is still open. Setting
                // DialogResult closes the modal form so that ShowDialog returns.
                if (dialog.Visible)
                    dialog.DialogResult = DialogResult.Cancel;
            });

            Assert.Equal(accepted ? DialogResult.OK : DialogResult.Cancel, dialog.DialogResult);
            // Exactly one message is shown, and it contains the expected text.
            Assert.Equal(new[] { message }, shown.Select(s => s.Contains(message) ? message : s));
            if (url.StartsWith(Dir))
                Assert.Equal(accepted, Directory.Exists(url));
        }
    }
}
