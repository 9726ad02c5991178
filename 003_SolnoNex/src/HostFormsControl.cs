/*
 * Hosts a WPF OutlineView inside a WinForms user control, using an ElementHost that fills the
 * control and carries the view as its child.
 */
using System.Windows.Forms;

namespace SolnoNex
{
    using Microsoft.Office.Core;
    using Microsoft.Office.Interop.Word;
    using Microsoft.Office.Tools.Word;
    using Word = Microsoft.Office.Interop.Word;

    public partial class HostFormsControl : UserControl
    {
        public HostFormsControl()
        {
            InitializeComponent();
        }

        public OutlineView OutlineView
        {
            // The cast throws if any other kind of WPF element has been placed in the host; an
            // empty host yields null.
            get { return (OutlineView)this.elementHost.Child; }
            set
            {
                if (value != this.elementHost.Child)
                {
                    this.elementHost.Child = value;
                }
            }
        }
    }
}
