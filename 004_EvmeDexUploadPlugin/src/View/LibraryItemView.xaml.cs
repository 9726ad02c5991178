/*
 * Code-behind for a library item view: builds its XAML content and hands clicked hyperlinks to the
 * system.
 */
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace EvmeDex.UploadPlugin.View
{
    public partial class LibraryItemView : UserControl
    {
        public LibraryItemView()
        {
            this.InitializeComponent();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Starting the URI as a process passes it to its registered handler; setting Handled
            // stops further navigation.
            Process.Start(new ProcessStartInfo(e.Uri.ToString()));
            e.Handled = true;
        }
    }
}
