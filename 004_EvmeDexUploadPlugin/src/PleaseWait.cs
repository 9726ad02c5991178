using System.Drawing;
using System.Windows.Forms;

namespace EvmeDex.UploadPlugin
{
    /// <summary>
    /// Small borderless "please wait" box shown while a command runs. The upload window destroys
    /// it through its Handle once it has loaded.
    /// </summary>
    internal class PleaseWait : Form
    {
        public PleaseWait()
        {
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            ControlBox = false;
            TopMost = true;
            ClientSize = new Size(260, 50);
            Text = "EvmeDex Upload";
            Controls.Add(new Label { Text = "Please wait...", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
        }

        public new void Show()
        {
            base.Show();
            Refresh();
        }
    }
}
