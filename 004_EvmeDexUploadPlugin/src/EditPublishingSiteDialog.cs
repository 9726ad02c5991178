/*
 * Dialog for entering a site name and a location, which may be an http address or a local folder;
 * callers read SiteName and Url once it closes with DialogResult.OK. OK validates the pair,
 * offering to create a missing folder, and keeps the dialog open when validation fails. On load a
 * stored folder that is missing is only reported in a label.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace EvmeDex.UploadPlugin {
    internal partial class EditPublishingSiteDialog : Form {

        internal EditPublishingSiteDialog(ContextMenuEntry menuEntry) {
            InitializeComponent();
            if (menuEntry != null) {
                SiteName = menuEntry.SiteName;
                Url = menuEntry.Url;
            }
            // Enter presses OK and Esc presses Cancel.
            SetDefault(OkButton);
            CancelButton = hdCancelButton;
            this.Resize += new EventHandler(EditPublishingSiteDialog_Resize);
        }

        internal string SiteName {
            get { return SiteNameTextBox.Text; }
            set { if (value != SiteNameTextBox.Text) SiteNameTextBox.Text = value; }
        }

        internal string Url {
            get { return UrlTextBox.Text; }
            set { if (value != UrlTextBox.Text) UrlTextBox.Text = value; }
        }

        private void EditPublishingSiteDialog_Resize(object sender, EventArgs e) {
            // Keeps both text boxes 100 pixels narrower than the form as it is resized.
            SiteNameTextBox.Width = this.Width - 100;
            UrlTextBox.Width = this.Width - 100;
        }

        private void OkButton_Click(object sender, EventArgs e) {
            bool valid = true;
            DirectoryInfo dirInfo = null;
            // Any location not beginning with "http" is taken as a folder path; a missing folder
            // is created only if the user agrees, and declining or a failed creation returns with
            // the dialog still open.
            if (UrlTextBox.Text.Length > 0 && UrlTextBox.Text.IndexOf("http") != 0) {
                dirInfo = new DirectoryInfo(UrlTextBox.Text);
                if (!dirInfo.Exists) {
                    string message = string.Format("The folder \"{0}\" does not exist, do you wish to create it?", UrlTextBox.Text);
                    DialogResult result = MessageBox.Show(message, "EvmeDex Upload", MessageBoxButtons.YesNo);
                    if (result == DialogResult.No)
                        return;
                    dirInfo = null;
                    try {
                        dirInfo = Directory.CreateDirectory(UrlTextBox.Text);
                    } catch (Exception ex) {
                        string messageE = string.Format("Failed to create the folder \"{0}\" due to this exception: {1}", UrlTextBox.Text, ex.Message);
                        MessageBox.Show(messageE, "EvmeDex Upload", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
            }
            if (SiteNameTextBox.Text.Length == 0 || UrlTextBox.Text.Length == 0)
                valid = false;
            else if (dirInfo == null && !UrlIsValid(UrlTextBox.Text))
                valid = false;
            if (valid) {
                DialogResult = DialogResult.OK;
                Close();
            } else {
                MessageBox.Show("Enter a valid site name and location", "Edit Upload Site", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            e.Handled = false;
        }

        private void CancelButton_Click(object sender, System.EventArgs e) {
            // Closes without setting DialogResult to OK, so callers checking for OK see no change.
            Close();
        }

        static private bool UrlIsValid(string address) {
            return Uri.IsWellFormedUriString(address, UriKind.Absolute);
        }

        private void SetDefault(Button defaultButton) { //Accept
            AcceptButton = defaultButton;
        }

        private void EditPublishingSiteDialog_Load(object sender, EventArgs e) {
            // Runs before the dialog is shown and only reports a missing folder; nothing is
            // created here.
            string directoryName = UrlTextBox.Text;
            if (directoryName.Length > 0 && directoryName.IndexOf("http") != 0) {
                var dirInfo = new DirectoryInfo(directoryName);
                if (!dirInfo.Exists) {
                    ErrorMessageLabel.Text = string.Format("The folder \"{0}\" does not exist", directoryName);
                    ErrorMessageLabel.Visible = true;
                }
            }
        }
    }
}
