using System.Runtime.InteropServices;

namespace SolnoNex
{
    /// <summary>
    /// The object handed to the host by RequestComAddInAutomationService; macros call it to show or
    /// hide the outliner of the active document.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class AddInComAPI : IAddInComAPI
    {
        public void ShowOutliner()
        {
            Globals.ThisAddIn.ShowTaskPane(Globals.ThisAddIn.Application.ActiveDocument);
        }

        public void HideOutliner()
        {
            Globals.ThisAddIn.HideTaskPane(Globals.ThisAddIn.Application.ActiveDocument);
        }
    }
}
