/*
 * Manages the outline task panes across Word's two window layouts. The first ShowTaskPane fixes
 * the layout from Application.ShowWindowsInTaskbar. In taskbar mode each document gets its own
 * pane in _taskPanes, while in MDI mode one shared pane swaps in the document's OutlineView kept
 * in _outlineViews. Public entry points and event handlers call AssertWindowLayoutUnchanged, which
 * tears down every pane and all state if the layout has been switched since. The DocumentChange
 * and DocumentBeforeSave handlers, wired in Startup, keep the shared pane on the active document
 * and let a view model act before a save.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Office = Microsoft.Office.Core;
using Word = Microsoft.Office.Interop.Word;
using System.Windows.Forms;
using System.Windows.Interop;

namespace SolnoNex
{
    public partial class ThisAddIn
    {
        private const string TaskPaneTitle = "EvmeDex Outliner";
        private const int DefaultTaskPaneWidth = 250;

        private AddInComAPI _addInComAPI;

        /// <summary>
        /// Hands Word the same AddInComAPI on every request, creating it on the first call.
        /// </summary>
        protected override object RequestComAddInAutomationService()
        {
            _addInComAPI = _addInComAPI ?? new AddInComAPI();
            return _addInComAPI;
        }

        #region DecideTaskPanePerDocument
        /// <summary>
        /// Undefined means no pane has been shown since startup or since the last layout reset; the
        /// next ShowTaskPane fixes the mode.
        /// </summary>
        private enum WindowLayoutMode
        {
            Undefined,
            TaskbarWindows,
            MDIWindows,
        }
        private WindowLayoutMode _windowLayoutMode;

        private Dictionary<Word.Document, Microsoft.Office.Tools.CustomTaskPane> _taskPanes;

        public void ShowTaskPane(Word.Document doc)
        {
            // A changed layout has already closed every pane, so nothing is shown for this call; a
            // later call starts over in the new mode.
            if (!AssertWindowLayoutUnchanged())
            {
                return;
            }

            if (_windowLayoutMode == WindowLayoutMode.Undefined)
            {
                _windowLayoutMode = (Application.ShowWindowsInTaskbar)
                        ? WindowLayoutMode.TaskbarWindows
                        : WindowLayoutMode.MDIWindows;
            }

            if (_windowLayoutMode == WindowLayoutMode.TaskbarWindows)
            {
                Microsoft.Office.Tools.CustomTaskPane taskPane;
                if (_taskPanes.TryGetValue(doc, out taskPane))
                {
                    taskPane.Visible = true;
                }
                else
                {
                    taskPane = CreateTaskPane(doc, doc.ActiveWindow);
                    _taskPanes.Add(doc, taskPane);

                    var hostControl = (HostFormsControl)taskPane.Control;

                    OutlineView outlineView = new OutlineView(new OutlineViewModel(new OutlineModel(doc)));
                    hostControl.OutlineView = outlineView;
                }
            }
            else
            {
                // MDI mode creates at most one pane, reused for every document until it is removed
                // or the layout resets.
                if (_sharedTaskPane == null)
                {
                    _sharedTaskPane = CreateTaskPane(doc, null);
                }

                OutlineView outlineView;
                if (!_outlineViews.TryGetValue(doc, out outlineView))
                {
                    outlineView = new OutlineView(new OutlineViewModel(new OutlineModel(doc)));
                    _outlineViews.Add(doc, outlineView);

                    // A freshly built view needs no refresh, so a HiddenByUser state left over
                    // from another document must not trigger one in UpdateSharedTaskPane.
                    _sharedTaskPaneState = SharedTaskPaneState.Undefined;
                }

                UpdateSharedTaskPane(outlineView);
            }
        }

        public void HideTaskPane(Word.Document doc)
        {
            if (!AssertWindowLayoutUnchanged())
            {
                return;
            }

            if (_windowLayoutMode == WindowLayoutMode.TaskbarWindows)
            {
                Microsoft.Office.Tools.CustomTaskPane taskPane;
                if (_taskPanes.TryGetValue(doc, out taskPane))
                {
                    taskPane.Visible = false;
                }
            }
            else if (_windowLayoutMode == WindowLayoutMode.MDIWindows)
            {
                // The shared pane is hidden without setting a state first, so
                // taskPane_VisibleChanged records this as HiddenByUser.
                if (_sharedTaskPane != null)
                {
                    _sharedTaskPane.Visible = false;
                }
            }
        }

        private Microsoft.Office.Tools.CustomTaskPane CreateTaskPane(Word.Document doc, object window)
        {
            // The window is the document's window in taskbar mode and null for the shared pane.
            var taskPane = this.CustomTaskPanes.Add(new HostFormsControl(), TaskPaneTitle, window);
            taskPane.Width = DefaultTaskPaneWidth;
            taskPane.Visible = true;
            taskPane.DockPosition = Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionLeft;

            // Attached after Visible is set, so this first showing does not reach
            // taskPane_VisibleChanged.
            taskPane.VisibleChanged += taskPane_VisibleChanged;

            return taskPane;
        }

        /// <summary>
        /// Returns true while no mode is chosen or the current setting still matches it; otherwise
        /// it closes everything and returns false so the caller stops.
        /// </summary>
        private bool AssertWindowLayoutUnchanged()
        {
            if (_windowLayoutMode == WindowLayoutMode.Undefined)
            {
                return true;
            }

            WindowLayoutMode currentWindowLayoutMode = Application.ShowWindowsInTaskbar
                        ? WindowLayoutMode.TaskbarWindows
                        : WindowLayoutMode.MDIWindows;
            if (currentWindowLayoutMode == _windowLayoutMode)
            {
                return true;
            }

            string message = "You have changed your Microsoft Word window layout "
                + "since opening a EvmeDex Outliner. All open EvmeDex Outliners must "
                + "be closed because of this change. You will need to re-open any "
                + "EvmeDex Outliners that you wish to continue using.";
            MessageBox.Show(message, TaskPaneTitle);

            try
            {
                // Removes from the last index down so each removal leaves the indices still to
                // visit unchanged; for a count of 3 it removes indices 2, 1, then 0.
                for (int i = this.CustomTaskPanes.Count; i > 0; i--)
                {
                    Microsoft.Office.Tools.CustomTaskPane taskPane = this.CustomTaskPanes[i - 1];
                    this.CustomTaskPanes.Remove(taskPane);
                }
            }
            catch { }
            finally
            {
                // Runs even if a removal throws, so all bookkeeping is emptied and the next
                // ShowTaskPane picks the mode afresh.
                _windowLayoutMode = WindowLayoutMode.Undefined;
                _taskPanes.Clear();
                _outlineViews.Clear();
                _sharedTaskPane = null;
                _sharedTaskPaneState = SharedTaskPaneState.Undefined;
            }

            return false;
        }
        #endregion // DecideTaskPanePerDocument

        #region SharedTaskPane
        private Microsoft.Office.Tools.CustomTaskPane _sharedTaskPane;

        /// <summary>
        /// HiddenByApp marks a hide done by DocumentChange because the active document has no
        /// outline; HiddenByUser marks any other hide, which keeps the pane closed across document
        /// switches until ShowTaskPane reopens it.
        /// </summary>
        private enum SharedTaskPaneState
        {
            Undefined,
            HiddenByApp,
            HiddenByUser,
        }
        private SharedTaskPaneState _sharedTaskPaneState;

        private Dictionary<Word.Document, OutlineView> _outlineViews;

        private void UpdateSharedTaskPane(OutlineView outlineView)
        {
            // Only a different view is swapped in; the old one is deactivated before the new one
            // is activated and placed in the host.
            OutlineView previousOutlineView = ((HostFormsControl)_sharedTaskPane.Control).OutlineView;
            if (outlineView != previousOutlineView)
            {
                if (previousOutlineView != null)
                {
                    previousOutlineView.ViewModel.IsActive = false;
                }

                outlineView.ViewModel.IsActive = true;

                ((HostFormsControl)_sharedTaskPane.Control).OutlineView = outlineView;
            }

            if (!_sharedTaskPane.Visible)
            {
                // Checked before Visible is set, because showing the pane fires
                // taskPane_VisibleChanged, which resets the state to Undefined.
                if (_sharedTaskPaneState == SharedTaskPaneState.HiddenByUser)
                {
                    // Since the user last closed the task pane, the document content
                    // could have changed. Update the outline view by refreshing now.
                    ((HostFormsControl)_sharedTaskPane.Control).OutlineView.ViewModel.Refresh();
                }
                _sharedTaskPane.Visible = true;
            }
        }
        #endregion // SharedTaskPane

        /// <summary>
        /// Keeps a view's IsActive in step with its pane's visibility and records how the shared
        /// pane was hidden.
        /// </summary>
        void taskPane_VisibleChanged(object sender, EventArgs e)
        {
            if (!AssertWindowLayoutUnchanged())
            {
                return;
            }

            var taskPane = (Microsoft.Office.Tools.CustomTaskPane)sender;
            var hostControl = (HostFormsControl)taskPane.Control;

            OutlineView outlineView = hostControl.OutlineView;
            if (outlineView != null)
            {
                if (taskPane.Visible)
                {
                    outlineView.ViewModel.IsActive = true;

                    if (taskPane == _sharedTaskPane)
                    {
                        _sharedTaskPaneState = SharedTaskPaneState.Undefined;
                    }
                    else
                    {
                        // Per-document panes refresh on every reshow; the shared pane refreshes in
                        // UpdateSharedTaskPane only when the user had hidden it.
                        hostControl.OutlineView.ViewModel.Refresh();
                    }
                }
                else
                {
                    outlineView.ViewModel.IsActive = false;
                    // DocumentChange sets HiddenByApp before hiding, so that state is kept here
                    // and not overwritten.
                    if (taskPane == _sharedTaskPane && _sharedTaskPaneState != SharedTaskPaneState.HiddenByApp)
                    {
                        _sharedTaskPaneState = SharedTaskPaneState.HiddenByUser;
                    }
                }
            }
        }


        /// <summary>
        /// Lets the saving document's view model act before Word saves; documents without an
        /// outline are passed over.
        /// </summary>
        private void Application_DocumentBeforeSave(Word.Document Doc, ref bool SaveAsUI, ref bool Cancel)
        {
            if (!AssertWindowLayoutUnchanged())
            {
                return;
            }

            if (_windowLayoutMode == WindowLayoutMode.TaskbarWindows)
            {
                Microsoft.Office.Tools.CustomTaskPane taskPane;
                if (_taskPanes.TryGetValue(Doc, out taskPane))
                {
                    var hostControl = (HostFormsControl)taskPane.Control;
                    hostControl.OutlineView.ViewModel.BeforeSave();
                }
            }
            else if (_windowLayoutMode == WindowLayoutMode.MDIWindows)
            {
                OutlineView outlineView;
                if (_outlineViews.TryGetValue(Doc, out outlineView))
                {
                    outlineView.ViewModel.BeforeSave();
                }
            }
        }

        private void Application_DocumentChange()
        {
            // Done before the layout check, so orphaned panes and closed documents are dropped
            // even on a call that resets the layout.
            RemoveOrphanedTaskPanes();

            // The views of documents that have been closed are dropped, so they and their documents
            // are not held for the rest of the session.
            foreach (Word.Document closedDoc in _outlineViews.Keys.Except(Application.Documents.Cast<Word.Document>()).ToList())
            {
                // The key list was copied by ToList, so removing here does not change a collection
                // still being enumerated.
                _outlineViews.Remove(closedDoc);
            }

            if (!AssertWindowLayoutUnchanged())
            {
                return;
            }

            // With no documents left, ActiveDocument is not read and the shared pane is left as it
            // is.
            if (_windowLayoutMode == WindowLayoutMode.MDIWindows
                && Application.Documents.Count > 0
                && _sharedTaskPane != null)
            {
                OutlineView outlineView;
                if (_outlineViews.TryGetValue(Application.ActiveDocument, out outlineView))
                {
                    // A pane the user closed stays closed when switching documents.
                    if (_sharedTaskPaneState != SharedTaskPaneState.HiddenByUser)
                    {
                        UpdateSharedTaskPane(outlineView);
                    }
                }
                else if (_sharedTaskPane.Visible)
                {
                    // Set before hiding so taskPane_VisibleChanged does not record this as
                    // HiddenByUser; switching later to a document with an outline brings the pane
                    // back.
                    _sharedTaskPaneState = SharedTaskPaneState.HiddenByApp;
                    _sharedTaskPane.Visible = false;
                }
            }
        }

        private void RemoveOrphanedTaskPanes()
        {
            // Walks from the last index down so removing a pane does not skip the next one.
            for (int i = this.CustomTaskPanes.Count; i > 0; i--)
            {
                Microsoft.Office.Tools.CustomTaskPane taskPane = this.CustomTaskPanes[i - 1];
                try
                {
                    // Only panes with no window are removed; an exception from one pane is
                    // swallowed and the loop moves on to the rest.
                    if (taskPane.Window == null)
                    {
                        this.CustomTaskPanes.Remove(taskPane);
                        // The disposed pane is dropped from the dictionary and the shared-pane field
                        // too, so later show, hide or save calls no longer reach it.
                        foreach (Word.Document doc in _taskPanes.Where(entry => entry.Value == taskPane).Select(entry => entry.Key).ToList())
                        {
                            _taskPanes.Remove(doc);
                        }
                        if (taskPane == _sharedTaskPane)
                        {
                            _sharedTaskPane = null;
                            _sharedTaskPaneState = SharedTaskPaneState.Undefined;
                        }
                    }
                }
                catch { }
            }
        }

        private void ThisAddIn_Startup(object sender, System.EventArgs e)
        {
            // The dictionaries exist only from here on; every method that reads them relies on
            // Startup having run first.
            _taskPanes = new Dictionary<Word.Document, Microsoft.Office.Tools.CustomTaskPane>();
            _outlineViews = new Dictionary<Word.Document, OutlineView>();

            Application.DocumentBeforeSave += Application_DocumentBeforeSave;
            Application.DocumentChange += Application_DocumentChange;
        }

        private void ThisAddIn_Shutdown(object sender, System.EventArgs e)
        {
            Application.DocumentBeforeSave -= Application_DocumentBeforeSave;
            Application.DocumentChange -= Application_DocumentChange;
        }

        #region VSTO generated code

        /// <summary>
        /// Called by FinishInitialization in the designer part before OnStartup, so the Startup
        /// handler is registered by the time it fires.
        /// </summary>
        private void InternalStartup()
        {
            this.Startup += new System.EventHandler(ThisAddIn_Startup);
            this.Shutdown += new System.EventHandler(ThisAddIn_Shutdown);
        }

        #endregion
    }
}
