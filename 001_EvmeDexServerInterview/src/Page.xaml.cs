/*
 * Shows an interview control in a Silverlight page and passes its status text on to the app's
 * browser status bar. The page gets the running App when it is built and creates the control from
 * the app's engine and current interview only once it has loaded. A host can resize the page. A
 * script-visible event-args type carries a UI state, a progress value and a message.
 */
using EvmeDex.Server.Engine;
using EvmeDex.Server.Interview;
using System;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace EvmeDex.Server.Interview
{
    /// <summary>
    /// Exposed to browser script through the HTML bridge; its values are set once by the
    /// constructor and can only be read after that.
    /// </summary>
    [ScriptableType]
    public class PageStateUpdateEventArgs : EventArgs
    {
        private UIState _uiState;
        public UIState State { get { return _uiState; } }

        private int _progress;
        public int Progress { get { return _progress; } }

        private string _message;
        public string Message { get { return _message; } }

        public PageStateUpdateEventArgs(UIState state, int progress, string message)
        {
            _uiState = state;
            _progress = progress;
            _message = message;
        }
    }

    public partial class Page : UserControl
    {
        private App _app;

        public Page()
        {
            InitializeComponent();
            // Page_Loaded reads Engine from this, so the running application must be an App.
            _app = Application.Current as App;
            Loaded += new RoutedEventHandler(Page_Loaded);
        }

        void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Created on Loaded rather than in the constructor, so it takes whichever interview is
            // current when the page appears.
            InterviewControl interviewControl = new InterviewControl(_app.Engine, _app.Engine.CurrentInterview);
            interviewControl.StatusTextChanged += new EventHandler<StatusTextEventArgs>(interviewControl_StatusTextChanged);
            LayoutRoot.Children.Add(interviewControl);
        }

        /// <summary>
        /// An explicit size from the caller replaces any layout-driven sizing.
        /// </summary>
        public void Resize(Double actualWidth, Double actualHeight)
        {
            Width = actualWidth;
            Height = actualHeight;
        }

        void interviewControl_StatusTextChanged(object sender, StatusTextEventArgs e)
        {
            _app.BrowserStatusBar = e.StatusText;
        }
    }
}
