/*
 * Hosts the interview engine in a browser plug-in application and exposes it to page script as the
 * scriptable object "Engine". Startup builds the engine from init parameters, wires its UI-state,
 * navigation and completion events either to page events or to script handlers, and then loads a
 * XAML style sheet. The style sheet comes from an embedded resource, a downloaded file or a fixed
 * fallback path. Merging it starts sprite loading, whose callback creates the page. The scriptable
 * members forward toolbar, navigation-bar, option, answer load/read and navigation calls to the
 * engine or to the current interview on InterviewStack. Answers are returned as XML, as base64
 * encodings, or as an HTML summary built by walking the node tree while the engine's template and
 * repeat context is pushed and popped around each node.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using System.Text.RegularExpressions;
using System.IO;
using System.Net;
using System.Text;
using EvmeDex.Server.Engine;
using EvmeDex.Server.Dialog;
using OptionList = EvmeDex.Server.Engine.OptionList;
using ValueType = EvmeDex.Server.Engine.ValueType;

namespace EvmeDex.Server.Interview {
	public partial class App : Application {
		/// <summary>
		/// Created in Application_Startup; almost every scriptable member dereferences it, so those
		/// members work only after startup has run.
		/// </summary>
		private Engine.Engine _engine;
		/// <summary>
		/// Written by Engine_ChangeUIState only when no page script listens to PageStateUpdate:
		/// true when the last reported state was Done.
		/// </summary>
		private bool _uiNeedsEnabling = false;

		private int _tickCountDisplayUpdate;
		/// <summary>
		/// Answer-summary layout preferences. InitAnswerSummaryPrefs sets their defaults in the
		/// constructor, SetAnswerSummaryPrefs replaces them, and GetAnsSumHtml_Dlg and
		/// GetAnsSumHtml_Var read them while building the HTML.
		/// </summary>
		private int _ansSumColumns;
		private bool _ansSumIndentPrompts;
		private bool _ansSumBulletPrompts;
		private bool _ansSumIndentAnswers;
		private bool _ansSumBulletAnswers;
		private AnswerSummaryBorders _ansSumBorders;
		/// <summary>
		/// Column widths are percentages that add up to 100 after either setter runs; only the
		/// second column's width is written into the HTML.
		/// </summary>
		private int _ansSumCol1Width;
		private int _ansSumCol2Width;

	    /// <summary>
	    /// Page script subscribes to these events. UI state changes and template download progress
	    /// are forwarded through PageStateUpdate, and InterviewComplete lets script veto completion
	    /// through the args' Cancel flag.
	    /// </summary>
	    [ScriptableMember]
	    public event EventHandler<PageStateUpdateEventArgs> PageStateUpdate;
	    [ScriptableMember]
	    public event EventHandler InterviewComplete;

		/// <summary>
		/// Signature of the callback handed to script handlers: script calls it with a cancel flag
		/// and a message, and InvokeJSEventHandler wraps each callback it passes in this type.
		/// </summary>
		public delegate void PreNavigateJSDel(bool cancel, string cancelMessage);

		/// <summary>
		/// Handlers are subscribed and summary preferences defaulted before InitializeComponent, so
		/// GetAnswerSummary has usable settings even if script never calls SetAnswerSummaryPrefs.
		/// </summary>
		public App() {
			this.Startup += this.Application_Startup;
			this.Exit += this.Application_Exit;
			this.UnhandledException += this.Application_UnhandledException;

			InitAnswerSummaryPrefs();

			this.InitializeComponent();
		}

		private void Application_Startup(object sender, StartupEventArgs e) {
			// Builds an optional assembly display name from init parameters; for example,
			// AssemblyName "X" with Culture "neutral" gives "X, Culture=neutral". The other parts
			// are ignored unless AssemblyName is present, and without it the engine receives an
			// empty string.
			StringBuilder assemblyName = new StringBuilder();
			if (e.InitParams.ContainsKey("AssemblyName")) {
				assemblyName.Append(e.InitParams["AssemblyName"]);
				if (e.InitParams.ContainsKey("Culture")) assemblyName.AppendFormat(", Culture={0}", e.InitParams["Culture"]);
				if (e.InitParams.ContainsKey("Version")) assemblyName.AppendFormat(", Version={0}", e.InitParams["Version"]);
				if (e.InitParams.ContainsKey("StrongName")) assemblyName.AppendFormat(", StrongName={0}", e.InitParams["StrongName"]);
				if (e.InitParams.ContainsKey("PublicKeyToken")) assemblyName.AppendFormat(", PublicKeyToken={0}", e.InitParams["PublicKeyToken"]);
			}
			this._uiNeedsEnabling = false;
			// TemplatePath and Template are required init parameters: the dictionary indexer
			// throws when either key is absent. Both are URL-decoded before they reach the engine.
			this._engine = new Engine.Engine(HttpUtility.UrlDecode(e.InitParams["TemplatePath"]), 
				HttpUtility.UrlDecode(e.InitParams["Template"]), assemblyName.ToString());
			// Engine events go two ways: state and progress go to the PageStateUpdate page event,
			// while navigation events go to script handlers through HDAPI.
			this._engine.Templates.TemplateDownloadProgressChanged += TemplateDownloadProgressChanged;
			this._engine.ChangeUIState += Engine_ChangeUIState;
			this._engine.NavigatedJSAPI += Engine_NavigatedJS;
			this._engine.PreNavigateJSAPI += Engine_PreNavigateJS;
			this._engine.InterviewComplete += Engine_InterviewComplete;
			// Exposes this App, with every ScriptableMember below, to page script under the name
			// "Engine".
			HtmlPage.RegisterScriptableObject("Engine", this);

			// Page creation waits for the style sheet, so the RootVisual used by Content_Resized
			// is set only after InitializePage has run.
			this.Host.Content.Resized += Content_Resized;

			//hook up to popup interview notification events
			InterviewStack.PopupInterviewOpened += InterviewStack_PopupInterviewOpened;
			InterviewStack.PopupInterviewClosed += InterviewStack_PopupInterviewClosed;


			// Style sheet lookup order: an hdsuser.xaml resource in the package first, then the
			// page's HDUserCSS path with .css turned into .xaml, then the fixed relative fallback.
			// InitializeStyles leads to RootVisual being set, so the page appears only after one
			// of these succeeds.
			StreamResourceInfo info = Application.GetResourceStream(new Uri("hdsuser.xaml", UriKind.Relative));
			if (info != null) {
				using (System.IO.StreamReader sr = new System.IO.StreamReader(info.Stream))
					this.InitializeStyles(sr.ReadToEnd());
			}
			else {
				//No embedded style sheet, so download the user style sheet or fall back to the master stylesheet.
				WebClient webClient = new WebClient();
				webClient.DownloadStringCompleted += new DownloadStringCompletedEventHandler(webClient_DownloadStringCompleted);
				string userCSS = (string)HtmlPage.Window.GetProperty("HDUserCSS");
				if (!string.IsNullOrEmpty(userCSS) && userCSS.Contains(".css")) {
					// Replace changes every ".css" in the path, not only the extension. The user
					// state true marks this as the first attempt, so the completion handler
					// retries with the fallback path on failure.
					userCSS = userCSS.Replace(".css", ".xaml");
					webClient.DownloadStringAsync(new Uri(userCSS, UriKind.RelativeOrAbsolute), true);
				}
				else {
					// A null user state marks the fallback download; if this one fails, the error
					// is rethrown rather than retried.
					webClient.DownloadStringAsync(new Uri("../stylesheets/hdsuser.xaml", UriKind.RelativeOrAbsolute), null);
				}
			}
		}
		
		/// <summary>
		/// Shared completion handler for both downloads. UserState tells the first attempt (true)
		/// from the fallback (null), which bounds the retries at one.
		/// </summary>
		void webClient_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e) {
			if (e.Error != null) {
				if (e.UserState == null) {
					throw e.Error;
				}
				WebClient webClient = new WebClient();
				webClient.DownloadStringCompleted += new DownloadStringCompletedEventHandler(webClient_DownloadStringCompleted);
				webClient.DownloadStringAsync(new Uri("../stylesheets/hdsuser.xaml", UriKind.RelativeOrAbsolute), null);
			} else {
				// A cancelled or empty download leaves styles uninitialized, so InitializePage is
				// never reached through this path.
				if (!e.Cancelled && !string.IsNullOrEmpty(e.Result)) {
					this.InitializeStyles(e.Result);
				}
			}
		}

		/// <summary>
		/// Merges the parsed dictionary into application resources. It then starts SpriteCache with
		/// the image definitions read from the HOTDOC$ script object, passing InitializePage as the
		/// callback.
		/// </summary>
		private void InitializeStyles(string styleSheet) {
			try {
				ResourceDictionary rd = XamlReader.Load(styleSheet) as ResourceDictionary;
				this.Resources.MergedDictionaries.Add(rd);
			}
			catch (XamlParseException ex) {
				// A parse failure is rethrown with a message for end users, keeping the parse
				// details as InnerException.
				throw new Exception("Invalid XAML detected in interview style sheet. Please contact your system administrator.", ex);
			}
			ScriptObject imageDefinitions = (ScriptObject)((ScriptObject)HtmlPage.Window.GetProperty("HOTDOC$")).GetProperty("ImageDefinitions");
			SpriteCache.Initialize((string)HtmlPage.Window.GetProperty("HDUserCSS"), (string)HtmlPage.Window.GetProperty("HDSystemCSS"),
				imageDefinitions.ConvertTo<ImageDefinition[]>(), InitializePage);
		}

		private void InitializePage() {
			this.RootVisual = new Page();
		}

		private void Application_Exit(object sender, EventArgs e) {
		}

		// Code to execute if a managed exception is not handled
		private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e) {
			// Routes any unhandled exception through the same path as engine errors, so it reaches
			// the page's PageStateUpdate handler or, without one, a browser alert.
			this.Engine_ChangeUIState(this, new ChangeUIStateEventArgs(UIState.Error,
											"Unhandled Exception: \n" + e.ExceptionObject.ToString()));

		}

		#region browser hosting methods

		internal Engine.Engine Engine {
			get { return this._engine;}
		}

		/// <summary>
		/// Reads and writes the browser window's status property directly.
		/// </summary>
		public string BrowserStatusBar {
			get { return (string)HtmlPage.Window.GetProperty("status"); }
			set { HtmlPage.Window.SetProperty("status", value); }
		}

		/// <summary>
		/// With a script listener, the state is forwarded with progress 0 and CRLF pairs turned
		/// into HTML line breaks; a null or empty message is passed unchanged, so Replace is never
		/// called on null. Without a listener, only Error states produce an alert.
		/// </summary>
		private void Engine_ChangeUIState(object sender, ChangeUIStateEventArgs e) {
			if (this.PageStateUpdate != null) {
				this.PageStateUpdate(this, new PageStateUpdateEventArgs(e.State, 0, (String.IsNullOrEmpty(e.Message) ? e.Message : e.Message.Replace("\r\n", "<br />"))));
			}
			else {
				this._uiNeedsEnabling = (e.State == UIState.Done);
				if (e.State == UIState.Error) EvmeDex.Server.Engine.Engine.Alert(e.Message);
			}
		}

		/// <summary>
		/// Progress is forwarded only to a listening page; without one it is dropped.
		/// </summary>
		private void TemplateDownloadProgressChanged(object sender, TemplateDownloadProgressChangedEventArgs e) {
			if (this.PageStateUpdate != null) {
				this.PageStateUpdate(this, new PageStateUpdateEventArgs(UIState.TemplateDownloadProgressChanged , e.ProgressPercentage, "Additional components are downloading..."));
			}
		}

		/// <summary>
		/// Dividing by ZoomFactor sizes the page in unzoomed units: an actual width of 1200 at zoom
		/// 1.5 gives 800.
		/// </summary>
		private void Content_Resized(object sender, EventArgs e) {
			(this.RootVisual as Page).Resize(this.Host.Content.ActualWidth / this.Host.Content.ZoomFactor, 
                                     this.Host.Content.ActualHeight / this.Host.Content.ZoomFactor);
		   
		}

		/// <summary>
		/// One LocaleHelper is created with the App and handed to script through the property
		/// below.
		/// </summary>
		private LocaleHelper _localeHelper = new LocaleHelper();
		[ScriptableMember]
		public LocaleHelper LocaleHelper {
			get { return this._localeHelper; }
		}

		public InterviewControl InterviewControl {
			// Expects the page's LayoutRoot to hold the InterviewControl as its first child; the
			// as-cast yields null when that child is of another type.
			get { return (this.RootVisual as Page).LayoutRoot.Children[0] as InterviewControl; }
		}

		[ScriptableMember]
		public double ToolbarHeight {
			get {
				// A collapsed toolbar counts as zero height, whatever the control's measured size.
				if (!this.ToolBarVisible) return 0;
				return this.InterviewControl.Toolbar.ActualHeight;
			}
		}

		[ScriptableMember]
		public bool ToolBarVisible {
			get { return this.InterviewControl.Toolbar.Visibility == Visibility.Visible; }
			set {
				this.InterviewControl.Toolbar.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
				// Refreshes the outline close button after each visibility change of the toolbar.
				this.InterviewControl.UpdateOutlineCloseButtonVisibility();
			}
		}

		[ScriptableMember]
		public bool NavigationBarVisible {
			get { return NavigationUIState.NavigationbarVisible; }
			set {
				// The setting is kept in NavigationUIState even when no interview is open; the
				// live navigation bar is updated only when InterviewStack has a current interview.
				if (value != NavigationUIState.NavigationbarVisible) {
					NavigationUIState.NavigationbarVisible = value;
					//this may be called before we've started our first interview, so check before accessing the control
					if (InterviewStack.Depth > 0) InterviewStack.CurrentInterview.DialogControl.Navigationbar.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
				}
			}
		}
		
		[ScriptableMember]
		public void SetToolbarButtonImage(string btnID, string imageNormal, string imageHot, string imageActive, string imageActiveHot) {
			this.InterviewControl.SetToolbarButtonImage(btnID, imageNormal, imageHot, imageActive, imageActiveHot);
		}

		[ScriptableMember]
		public void SetNavigationbarButtonImage(string btnID, string imageName) {
			// For IDs that NavigationUIState maps to a built-in internal name, the image is stored
			// in shared state. Any ID is then applied to the current interview's navigation bar if
			// one exists.
			string builtIn = NavigationUIState.GetBuiltInButtonInternalName(btnID);
			if (!String.IsNullOrEmpty(builtIn)) {
				NavigationUIState.SetBuiltInButtonImage(builtIn, imageName);
			}
			//this may be called before we've started our first interview, so check before accessing the control
			if (InterviewStack.Depth > 0) {
				InterviewStack.CurrentInterview.DialogControl.SetNavigationbarButtonImage(btnID, imageName);
			}
		}

		[ScriptableMember]
		public void SetButtonVisible(string btnID, bool visible) {
			string builtIn = NavigationUIState.GetBuiltInButtonInternalName(btnID);
			if (!String.IsNullOrEmpty(builtIn)) {
				NavigationUIState.SetBuiltInButtonVisible(builtIn, visible);
			}
			// The navigation bar gets the first try, and the toolbar gets the ID only when the
			// navigation bar reports it as not handled. With no interview open, the &&
			// short-circuits and the toolbar is not touched either.
			if (InterviewStack.Depth > 0 &&
					 !InterviewStack.CurrentInterview.DialogControl.SetNavigationbarButtonVisible(btnID, visible)) {
				this.InterviewControl.SetToolbarButtonVisible(btnID, visible);
			}
		}

		[ScriptableMember]
		public bool IsButtonEnabled(string btnID) {
			// True if either bar reports the button enabled; the navigation bar is asked only when
			// an interview is open.
			return ((InterviewStack.Depth > 0 &&
					InterviewStack.CurrentInterview.DialogControl.IsNavigationbarButtonEnabled(btnID))
					||
					(this.InterviewControl.IsToolbarButtonEnabled(btnID)));
		}

		[ScriptableMember]
		public void InvokeButton(string btnID) {
			// Same fallback as SetButtonVisible: toolbar only when the navigation bar declines the
			// ID, and nothing at all with no interview open.
			if (InterviewStack.Depth > 0 && !InterviewStack.CurrentInterview.DialogControl.InvokeNavigationbarButton(btnID)) {
				this.InterviewControl.InvokeToolbarButton(btnID);
			}
		}

				
		[ScriptableMember]
		public bool InPopupInterview() {
			return InterviewStack.InPopupInterview;
		}

		[ScriptableMember]
		public void ClosePopupInterview() {
			// Only a popup is closed; the main interview stays open when no popup is active.
			if (InterviewStack.InPopupInterview) { 
				InterviewStack.CurrentInterview.CloseInterview();
			}
		}

		[ScriptableMember]
		public event EventHandler<InterviewOpenedEventArgs> PopupInterviewOpened;
		
		/// <summary>
		/// Relays the InterviewStack events with this App as sender, so script sees them on the
		/// "Engine" object.
		/// </summary>
		private void InterviewStack_PopupInterviewOpened(object sender, InterviewOpenedEventArgs e) {
			if (PopupInterviewOpened != null) PopupInterviewOpened(this, e);
		}
		
		[ScriptableMember]
		public event EventHandler<InterviewClosedEventArgs> PopupInterviewClosed;
		
		private void InterviewStack_PopupInterviewClosed(object sender, InterviewClosedEventArgs e) {
			if (PopupInterviewClosed != null) PopupInterviewClosed(this, e);
		}
		
		#endregion

		[ScriptableMember]
		public string TemplateTitle {
			get { return this._engine.TemplateTitle; }
			set {
				this._engine.TemplateTitle = value;
				// The engine keeps the title, and the visible control is updated as well when it
				// exists.
				if (this.InterviewControl != null) {
					this.InterviewControl.Title = value;
				}
			}
		}

		[ScriptableMember]
		public bool DocPreviewEnabled {
			get { return this._engine.DocPreviewEnabled; }
			set { this._engine.DocPreviewEnabled = value; }
		}

		[ScriptableMember]
		public bool AnswerSummaryEnabled {
			get { return this._engine.AnswerSummaryEnabled; }
			set { this._engine.AnswerSummaryEnabled = value; }
		}

		[ScriptableMember]
		public bool ProgressBarEnabled {
			get { return this._engine.ProgressBarEnabled; }
			set {
				// Applied to the open dialog at once and stored on the engine as well.
				if (InterviewStack.Depth > 0) InterviewStack.CurrentInterview.DialogControl.ProgressBarEnabled = value;
				this._engine.ProgressBarEnabled = value;
			}
		}

		[ScriptableMember]
		public string SaveAnswersUrl {
			get { return this._engine.SaveAnswersUrl; }
			set { this._engine.SaveAnswersUrl = value; }
		}

		[ScriptableMember]
		public bool ShowAllResourceButtons {
			get { return this._engine.ShowAllResourceButtons; }
			set { this._engine.ShowAllResourceButtons = value; }
		}

		[ScriptableMember]
		public int ResourcePaneInitialHeight {
			get { return this._engine.ResourcePaneInitialHeight; }
			set { this._engine.ResourcePaneInitialHeight = value; }
		}

		[ScriptableMember]
		public int InterviewOutlineInitialWidth {
			get { return this._engine.InterviewOutlineInitialWidth; }
			set { this._engine.InterviewOutlineInitialWidth = value; }
		}


		// method exposed for client side calls
		[ScriptableMember]
		public string GetStr(string key) {
			// Lets page script read localized strings from Locale by key.
			return Locale.GetStr(key);
		}

		[ScriptableMember]
		public void Trace(string s) {
		}

		[ScriptableMember]
		public void ClearFocus() {
			// Set focus away from the interview visual controls (e.g. focus to IE browser)
			this._engine.CurrentInterview.ClearFocusItem();
		}

		[ScriptableMember]
		public void SetRequiredAsterisk(bool value) {
			this._engine.RequiredAsterisk = value;
		}

		[ScriptableMember]
		public void SetDisableFinishWarning(bool value) {
			this._engine.DisableFinishWarning = value;
		}

		[ScriptableMember]
		public void SetAnswerDTD(string dtd) {
			// A null DTD is ignored, leaving the engine's current one in place.
			if (dtd != null) {
				this._engine.SetAnswerDTD(dtd);
			}
		}

		[ScriptableMember]
		public void SetTemplateImageUrl(string url) {
			this._engine.InterviewImageUrl = url;
		}

		[ScriptableMember]
		public void SetTestMode(bool value) {
			this._engine.TestMode = value;
		}

        [ScriptableMember]
        public void SetNextFollowsOutline(bool value)
        {
            this._engine.NextFollowsOutline = value;
        }

		[ScriptableMember]
		public void SetUnansweredText(string value) {
			this._engine.DefaultUnansweredText = value;
		}

		////////////////////////////////////////////////////////////////////////////////////
		// Answer Summaries
		////////////////////////////////////////////////////////////////////////////////////
		enum AnswerSummaryBorders {
			None,
			Plain,
			Sculptured
		}

		[ScriptableMember]
		public void SetAnswerSummaryPrefs(int colCount, bool indentP, bool bulletP, bool indentA, bool bulletA, string borders, int perc) {
			// Any column count other than 1 becomes 2. The first-column percentage must lie in
			// 10..90, or 30 is used: perc 40 gives 40/60, while perc 5 or 95 gives 30/70. In
			// two-column mode the indent and bullet flags are cleared, because GetAnsSumHtml_Var
			// applies them only to the one-column layout.
			_ansSumColumns = (colCount == 1 ? 1 : 2);
			_ansSumIndentPrompts = indentP;
			_ansSumBulletPrompts = bulletP;
			_ansSumIndentAnswers = indentA;
			_ansSumBulletAnswers = bulletA;
			// "P" selects plain borders and "S" sculptured ones; any other string, null included,
			// means no borders.
			_ansSumBorders = (borders == "P" ? AnswerSummaryBorders.Plain : borders == "S" ? AnswerSummaryBorders.Sculptured : AnswerSummaryBorders.None);
			_ansSumCol1Width = perc;
			if (_ansSumCol1Width < 10 || _ansSumCol1Width > 90) _ansSumCol1Width = 30;
			_ansSumCol2Width = 100 - _ansSumCol1Width;
			if (_ansSumColumns == 2) {
				_ansSumIndentPrompts = false;
				_ansSumBulletPrompts = false;
				_ansSumIndentAnswers = false;
				_ansSumBulletAnswers = false;
			}
		}

		/// <summary>
		/// Defaults: one column, indented prompts and answers, no bullets, no borders, and a 30/70
		/// split.
		/// </summary>
		private void InitAnswerSummaryPrefs() {
			_ansSumColumns = 1;
			_ansSumIndentPrompts = true;
			_ansSumBulletPrompts = false;
			_ansSumIndentAnswers = true;
			_ansSumBulletAnswers = false;
			_ansSumBorders = AnswerSummaryBorders.None;
			_ansSumCol1Width = 30;
			_ansSumCol2Width = 70;
		}


		[ScriptableMember]
		public string InterviewVersion {
			get {
				return "6.7.0.0";
			}
		}

		#region bulk update methods

		[ScriptableMember]
		public bool InBulkAnswerUpdate() {
			return this._engine.InBulkAnswerChange;
		}

		[ScriptableMember]
		public void BeginBulkAnswerUpdate() {
			// Script brackets a batch of answer changes between BeginBulkAnswerUpdate and an
			// EndBulkAnswerUpdate overload; InBulkAnswerUpdate reports whether the engine is
			// between them.
			this._engine.BeginBulkAnswerChange();
		}

		[ScriptableMember]
		public void EndBulkAnswerUpdate() {
			this._engine.EndBulkAnswerChange();
		}

		[ScriptableMember]
		public void EndBulkAnswerUpdate(bool updateIfNecessary) {
			this._engine.EndBulkAnswerChange(updateIfNecessary);
		}

		#endregion

		#region exposed API methods

		// Before calling SetValue or AddValue with an array index, use GetValueType() to verify that the
		// variable actually exists. A missing variable's value is treated as an empty string, so GetValueType()
		// will return this default if it doesn't exist.
		[ScriptableMember]
		public string GetValType(string varName) {
			// Maps engine value types to the two-letter codes that AddValue and GetValue accept;
			// any other type yields null.
			ValueType vt = this._engine.GetValueType(varName);
			switch (vt) {
				case ValueType.Text:
					return "TX";
				case ValueType.TrueFalse:
					return "TF";
				case ValueType.Number:
					return "NU";
				case ValueType.Date:
					return "DA";
				case ValueType.MultipleChoice:
					return "MC";
				default:
					return null;
			}
		}

		// Called when all answers have been loaded
		[ScriptableMember]
		public void ValuesAdded() {
			// Script calls this after its series of AddValue calls, so the engine can finish
			// answer loading.
			this._engine.AnswerLoadingComplete();
		}

	    [ScriptableMember]
	    public void ClearAnswers() {
	        this._engine.ClearAnswers();
	    }

	    [ScriptableMember]
	    public void SetValue(string valueType, string varName, object indices, object value) {
	        // SetValue is AddValue with set true, so a null value clears an existing answer
	        // instead of leaving it.
	        AddValue(valueType, varName, indices, value, false, true, true, true);
	    }

	    [ScriptableMember]
	    public void AddValue(string valueType, string varName) {
	        // With null indices and value and the default flags, this only records the variable's
	        // type.
	        AddValue(valueType, varName, null, null, false, false, true, true);
	    }

	    [ScriptableMember]
		public void AddValue(string valType, string varName, object indices, object value) {
			AddValue(valType, varName, indices, value, false, false, true, true);
		}

		[ScriptableMember]
		public void AddValue(string valType, string varName, object indices, object value, bool marked) {
			AddValue(valType, varName, indices, value, marked, false, true, true);
		}

		[ScriptableMember]
		public void AddValue(string valType, string varName, object indices, object value, bool marked, bool set) {
			AddValue(valType, varName, indices, value, marked, set, true, true);
		}

		[ScriptableMember]
		public void AddValue(string valType, string varName, object indices, object value, bool marked, bool set, bool userExtendible, bool userModifiable) {
			// Indices arrive as a script array and are converted to int[]; null means no repeat
			// position.
			int[] indAry = null;
			if (indices != null) {
				indAry = (indices as ScriptObject).ConvertTo<int[]>();
			}

			// Each branch first records the type, with the marked flag, and then loads a value,
			// loads Unanswered, clears, or does nothing. A null value loads Unanswered when
			// userExtendible or userModifiable is false, so those restrictions are still recorded;
			// when both are true, it clears only if set is true. Unrecognized type codes do
			// nothing at all.
			switch (valType) {
				case "TX":
					this._engine.SetValueType(varName, ValueType.Text, marked);
					if (value != null) {
						// Text arrives HTML-encoded. After decoding, every <br> tag in any case,
						// with optional spaces and slashes such as "<BR />", becomes CRLF.
						var v = HttpUtility.HtmlDecode((string)value);
						v = Regex.Replace(v, "<br */*>", "\r\n", RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant);
						this._engine.LoadAnswerValue(varName, new TextValue(v), true, userExtendible, userModifiable, indAry);
					} else {
						if (!userExtendible || !userModifiable) {
							this._engine.LoadAnswerValue(varName, TextValue.Unanswered, true, userExtendible, userModifiable, indAry);
						} else if (set) {
							this._engine.ClearAnswer(varName, ValueType.Text, indAry);
						}
					}
					break;

				case "NU":
					this._engine.SetValueType(varName, ValueType.Number, marked);
					if (value != null) {
						this._engine.LoadAnswerValue(varName, new NumberValue(Convert.ToDouble(value)), true, userExtendible, userModifiable, indAry);
					} else {
						if (!userExtendible || !userModifiable) {
							this._engine.LoadAnswerValue(varName, NumberValue.Unanswered, true, userExtendible, userModifiable, indAry);
						} else if (set) {
							this._engine.ClearAnswer(varName, ValueType.Number, indAry);
						}
					}
					break;

				case "TF":
					this._engine.SetValueType(varName, ValueType.TrueFalse, marked);
					if (value != null) {
						this._engine.LoadAnswerValue(varName, new TrueFalseValue(Convert.ToBoolean(value)), true, userExtendible, userModifiable, indAry);
					} else {
						if (!userExtendible || !userModifiable) {
							this._engine.LoadAnswerValue(varName, TrueFalseValue.Unanswered, true, userExtendible, userModifiable, indAry);
						} else if (set) {
							this._engine.ClearAnswer(varName, ValueType.TrueFalse, indAry);
						}
					}
					break;

				case "DA":
					this._engine.SetValueType(varName, ValueType.Date, marked);
					if (value != null) {
						// MinValue marks "no usable date": any input that fails conversion leaves
						// it in place, and then nothing is loaded.
						DateTime d = DateTime.MinValue;
						if (value is DateTime) {
							d = (DateTime)value;
						}
						else if (value is ScriptObject) {
							d = (value as ScriptObject).ConvertTo<DateTime>();
						}
						else if (value is string) {
							//expected format is "day month year"; it may still not be parsable as a date
							string[] parts = ((string)value).Split(' ');
							int day;
							int month;
							int year;
							if (parts.Length == 3 && int.TryParse(parts[0], out day) && int.TryParse(parts[1], out month) && int.TryParse(parts[2], out year)) {
								try { d = new DateTime(year, month, day); } catch (ArgumentOutOfRangeException) { }
							}
						}
						if (d != DateTime.MinValue) {
							this._engine.LoadAnswerValue(varName, new DateValue(d), true, userExtendible, userModifiable, indAry);
						}
						// A non-null date returns here even when it could not be parsed, so it
						// never clears an existing answer or reaches the Unanswered branch.
						return;
					}
					if (!userExtendible || !userModifiable) {
						this._engine.LoadAnswerValue(varName, DateValue.Unanswered, true, userExtendible, userModifiable, indAry);
					}
					else if (set) {
						this._engine.ClearAnswer(varName, ValueType.Date, indAry);
					}
					break;

				case "MC":
					this._engine.SetValueType(varName, ValueType.MultipleChoice, marked);
					if (value != null) {
						// Multiple selections arrive separated by U+0002 and are rejoined with '|'
						// before HTML decoding.
						string v = ((string)value).Replace('\u0002', '|'); // fix separators for multiple values
						this._engine.LoadAnswerValue(varName, new MultipleChoiceValue(HttpUtility.HtmlDecode(v)), true, userExtendible, userModifiable, indAry);
					} else {
						if (!userExtendible || !userModifiable) {
							this._engine.LoadAnswerValue(varName, MultipleChoiceValue.Unanswered, true, userExtendible, userModifiable, indAry);
						} else if (set) {
							this._engine.ClearAnswer(varName, ValueType.MultipleChoice, indAry);
						}
					}
					break;
			}
		}

		// Returns a specific answer value, or null if it is unanswered.
		[ScriptableMember]
		public object GetValue(string varName, string valType, object indices) {
			// A null or empty type code falls back to the engine's stored type. An unrecognized
			// code becomes Unknown and yields null, as does any unanswered value.
			int[] indAry = null;
			if (indices != null) {
				indAry = (indices as ScriptObject).ConvertTo<int[]>();
			}
			ValueType vt;
			if (string.IsNullOrEmpty(valType)) {
				vt = this._engine.GetValueType(varName);
			}
			else {
				switch (valType) {
					case "TX":
						vt = ValueType.Text;
						break;
					case "NU":
						vt = ValueType.Number;
						break;
					case "TF":
						vt = ValueType.TrueFalse;
						break;
					case "DA":
						vt = ValueType.Date;
						break;
					case "MC":
						vt = ValueType.MultipleChoice;
						break;
					default:
						vt = ValueType.Unknown;
						break;
				}
			}

			// Each answered value is returned boxed in its own value type, and the script bridge
			// converts it.
			switch (vt) {
				case ValueType.Text:
					TextValue tv = this._engine.GetAnswerValue<TextValue>(varName, ValueType.Text, indAry);
					if (!tv.IsAnswered) return null;
					return tv.Value;

				case ValueType.Number:
					NumberValue nv = this._engine.GetAnswerValue<NumberValue>(varName, ValueType.Number, indAry);
					if (!nv.IsAnswered) return null;
					return nv.Value;

				case ValueType.TrueFalse:
					TrueFalseValue tfv = this._engine.GetAnswerValue<TrueFalseValue>(varName, ValueType.TrueFalse, indAry);
					if (!tfv.IsAnswered) return null;
					return tfv.Value;

				case ValueType.Date:
					DateValue dv = this._engine.GetAnswerValue<DateValue>(varName, ValueType.Date, indAry);
					if (!dv.IsAnswered) return null;
					return dv.Value;

				case ValueType.MultipleChoice:
					MultipleChoiceValue mv = this._engine.GetAnswerValue<MultipleChoiceValue>(varName, ValueType.MultipleChoice, indAry);
					if (!mv.IsAnswered) return null;
					return mv.Value;

				default:
					break;
			}
			return null;
		}

		// Returns total interview progress
		[ScriptableMember]
		public string GetProgress() {
			return this._engine.CurrentInterview.Progress();
		}

		// Returns plain text answers
		[ScriptableMember]
		public string GetXMLAnswers() {
			// Answers are synced first, as in GetEncodedAnswers and GetAnswerSummary, so the XML
			// matches the engine after syncing.
			this._engine.DoAnswerSync();
			return this._engine.GetXMLAnswers(false);
		}
		// Returns base64 encoded answers with the appended EvmeDex variable state
		[ScriptableMember]
		public string GetEncodedAnswers() {
			this._engine.DoAnswerSync();
			// GetXMLAnswers gets true here but false in the plain-text method; the flag is passed
			// through unchanged.
			string answers = this._engine.GetXMLAnswers(true);

			// When the page holds variable state in HDAnswerState, the result uses the bracketed
			// header format below; otherwise it is the whole XML as base64 of UTF-16LE bytes.
			string variableStateXML = (string)HtmlPage.Window.GetProperty("HDAnswerState");
			if (!string.IsNullOrEmpty(variableStateXML)) {
				//encode using 8-bit unicode format
				UTF8Encoding textUtf8 = new UTF8Encoding(true);
				byte[] currentAnswerBytes = textUtf8.GetBytes(answers);

				// Both header numbers are character counts, of the base64 string and of the
				// variable-state string, which lets the body be cut at known offsets around the
				// '|'.
				string base64Answers = Convert.ToBase64String(currentAnswerBytes);
				//format is:
				//      [HDSANS(answer_len, varstate_len)]<BASE64_ENCODED_ANSWERS|VARSTATE_AS_XML_STRING>
				//      where answer_len is the length of the base64 encoded answers; varstate_len is the length of the EvmeDex variables xml.
				// example 2 values: [HDSANS(8,17)]QUJDREFCQ0x8PF9fQUxMPl9fPl9fMHxfX0wuLi5fXz5fXzE8L19fQUxMPl9fPl9fMA==
				// example 0 values: [HDSANS(0,0)]

				answers = string.Format("[HDSANS({0},{1})]{2}|{3}", base64Answers.Length.ToString(), variableStateXML.Length.ToString(), base64Answers, variableStateXML);
			}
			else {
				// We are having to encode the entire answer set in 16-bit unicode.  We only need to test the presence of a
				// byte order mark on the server when an old client that doesn't support attachments tries to encode the non-Unicode 
				// answers itself (in UTF-8 or Shift-JIS).
				UnicodeEncoding uniEncoding = new UnicodeEncoding(false, true);
				byte[] encodedBytes = uniEncoding.GetBytes(answers);
				answers = Convert.ToBase64String(encodedBytes);
			}

			return answers;
		}

		[ScriptableMember]
		public string EncodeString(string str, string encoding, bool bBom) {
			// Null or unrecognized names give UTF-8, and "UTF-16" or "UTF-16LE" give little-endian
			// UTF-16. The name is upper-cased before matching, so "utf-16be" matches too.
			if (encoding == null) encoding = string.Empty;

			Encoding enc;
			switch (encoding.ToUpper()) {
				case "UTF-16": case "UTF-16LE":
					enc = Encoding.Unicode;
					break;
				case "UTF-16BE":
					enc = Encoding.BigEndianUnicode;
					break;
				default:
					enc = Encoding.UTF8;
					break;
			}

			if (bBom) {
				// Prepending U+FEFF as a character makes the chosen encoding emit its own byte
				// order mark: EF BB BF for UTF-8, FF FE for UTF-16LE and FE FF for UTF-16BE.
				str = '\uFEFF' + str;
			}
			byte[] bytes = enc.GetBytes(str);
			return Convert.ToBase64String(bytes);
		}
		#endregion


		// Method for navigating interviews.
		private void DoNavigation(DialogControl.NavigationDelegate handler) {
			// Each Goto* method passes an engine navigation method here. It is called with an
			// empty first argument and a completion callback that alerts only when navigation
			// fails and a message is present.
			handler("", (success, message) => {
				if (!success && !string.IsNullOrEmpty(message))
					EvmeDex.Server.Engine.Engine.Alert(message);
			});
		}

		[ScriptableMember]
		public void GotoNext() {
			DoNavigation(this._engine.CurrentInterview.GotoNext);
		}

		[ScriptableMember]
		public void GotoPrev() {
			DoNavigation(this._engine.CurrentInterview.GotoPrev);
		}

		[ScriptableMember]
		public void GotoNextUnans() {
			DoNavigation(this._engine.CurrentInterview.GotoNextUnans);
		}

		[ScriptableMember]
		public void GotoPrevUnans() {
			DoNavigation(this._engine.CurrentInterview.GotoPrevUnans);
		}

		[ScriptableMember]
		public void GotoFirst() {
			DoNavigation(this._engine.CurrentInterview.GotoFirst);
		}

		[ScriptableMember]
		public void GotoLast() {
			DoNavigation(this._engine.CurrentInterview.GotoLast);
		}

		[ScriptableMember]
		public void Finish() {
			DoNavigation(this._engine.CurrentInterview.Finish);
		}

		private void Engine_PreNavigateJS(object sender, PreNavigateJSAPIEventArgs e) {
			// Runs the page's PreHDNavigate handler synchronously, with cancelling allowed. When
			// script calls the supplied callback, its cancel flag and message are copied onto the
			// engine's args and handed back through e.CallBack.
			InvokeJSEventHandler("PreHDNavigate", true, true, "DialogName", e.DialogName, "TargetName", e.TargetName,
				"Callback", new PreNavigateJSDel((bool bCncl, string cnclMsg) => {
					e.Cancel = bCncl;
					e.CancelMessage = cnclMsg;
					e.CallBack(e);
				}));
		}

		private void Engine_NavigatedJS(object sender, NavigatedJSAPIEventArgs e) {
			// Notifies script without allowing a cancel, then jumps to any bookmark that was
			// queued on the engine.
			InvokeJSEventHandler("OnHDNavigated", false, false, "DialogName", e.DialogName);

			if (!string.IsNullOrEmpty(_engine.QueuedBookmark)) {
				GotoBookmark(_engine.QueuedBookmark);
			}
		}

		private void Engine_InterviewComplete(object sender, InterviewCompleteEventArgs e) {
			// The engine's completion is cancelled when a script InterviewComplete handler sets
			// Cancel.
			e.Cancel = !this.OnInterviewComplete();
		}

		/// <summary>
		/// Builds the argument list for HDAPI._invokeHandler as eventName, synchronous and
		/// allowCancel, then name/value pairs, and puts a wrapper callback after the "Callback"
		/// key. The wrapper forwards to the caller's callback, forcing cancel to false and the
		/// message to empty when allowCancel is false.
		/// </summary>
		private void InvokeJSEventHandler(string eventName, bool synchronous, bool allowCancel, params object[] args) {
			//Wrap the callback so that a cancel is only passed on when cancelling is allowed
			List<object> argList = new List<object>();
			PreNavigateJSDel origCallback = null;
			argList.Add(eventName);
			argList.Add(synchronous);
			argList.Add(allowCancel);
			argList.AddRange(args);

			// With no "Callback" key, the key is appended and the wrapper lands at the end,
			// because Insert at Count appends. With the key present, the caller's delegate in the
			// next slot is swapped for the wrapper; for example, in [name, true, true,
			// "DialogName", d, "Callback", cb] the key is at 5, so slot 6 is replaced.
			int callbackPos = argList.IndexOf("Callback");
			if (callbackPos < 0) { //no callback passed, add the key so the wrapper can be inserted below
				argList.Add("Callback");
				callbackPos = argList.Count;
			} else {
				origCallback = (PreNavigateJSDel)argList[callbackPos + 1];
				callbackPos++;
				argList.RemoveAt(callbackPos);
			}
			argList.Insert(callbackPos, new PreNavigateJSDel((bool cancel, string cancelMessage) => {
				if (origCallback != null) {
					origCallback(allowCancel ? cancel : false, allowCancel ? cancelMessage : "");
				}
			}));

			// HDAPI is looked up by evaluating script in the page on every call.
			ScriptObject hdapi = HtmlPage.Window.Eval("HDAPI") as ScriptObject;
			hdapi.Invoke("_invokeHandler", argList.ToArray());
		}

		private bool OnInterviewComplete() {
			// With no script listener, completion goes ahead.
			if (this.InterviewComplete != null) {
				EvmeDex.Server.Engine.InterviewCompleteEventArgs args = new EvmeDex.Server.Engine.InterviewCompleteEventArgs();
				this.InterviewComplete(this, args);

				return !args.Cancel;
			}
			return true;
		}

		// Shows a confirmation prompt in the browser.
		public static bool Confirm(string msg) {
			// Returns true when the user accepts the browser's confirm dialog.
			return HtmlPage.Window.Confirm(msg);
		}

		// Method to get the answer summary.  Called from js when Answer Summary button is clicked
		[ScriptableMember]
		public string GetAnswerSummary() {
			// Update all answers before generating the answer summary.
			this._engine.DoAnswerSync();

			// Build the Answer Summary as HTML that can be assigned to the innerHTML property of an HTML element.
			StringBuilder ansSummary = new StringBuilder();
			// The summary starts with a localized title followed by the template title, then the
			// HTML for the whole node tree from the current interview's root.
			ansSummary.Append("<br><b>");
			ansSummary.Append(Locale.GetStr("ui_astitle"));
			ansSummary.Append("</b>");
			ansSummary.Append(this._engine.TemplateTitle);

			ansSummary.Append(GetAnsSumHtml(this._engine.CurrentInterview.Root));

			return ansSummary.ToString();
		}
		
		// used by GetAnswerSummary()
		private string GetAnsSumHtml_ChildVars(EvmeDex.Server.Engine.InterviewNode node, int[] AnsSumRptNdx, object AnsSumRptLvl)
		{
			// Emits rows for each visible item of the node. In a spreadsheet row, visibility comes
			// from the item at the same position in the parent's first row, so all rows show the
			// same columns; isSiR also makes those items carry iteration brackets.
			StringBuilder sb = new StringBuilder();
			bool isSiR = node.IsSpreadsheetRow;
			for (int childVarIndex = 0; childVarIndex < node.ItemNodes.Count; childVarIndex++)
			{
				bool visible = true;
				if (node.IsSpreadsheetRow)
				{
                    visible = node.Parent.Children[0].ItemNodes[childVarIndex].Visible;
				} else {
					visible = node.ItemNodes[childVarIndex].Visible;
				}
				if(visible)
				{
					sb.Append(GetAnsSumHtml_Var(node.ItemNodes[childVarIndex], 0, isSiR, AnsSumRptNdx));
				}
			}
			return sb.ToString();
		}

		private string CheckForDotCodes(string input) {
			StringBuilder html = new StringBuilder();
			// Runs the input through the engine's dot-code parser and collects the HtmlFormatter
			// output as the result.
			this._engine.DotCodeParser.Parse(new StringParserSource(input),
				new HtmlFormatter(html), true);

			return html.ToString();
		}

		// used by GetAnswerSummary()
		private string GetAnsSumHtml(EvmeDex.Server.Engine.BaseInterviewNode intNode) {
			// New instances with an iteration number above 0 are skipped, so among new instances
			// only iteration 0 is summarized.
			if (intNode.Type == InterviewNodeType.DynamicInstance && intNode.New &&
				((IterationNode)intNode).IterationNumber > 0) {
				return "";
			}

			// For interview nodes, the node's template of origin stays pushed while the node and
			// its children are rendered; Dialog nodes also open a repeat context.
			var dialogNode = intNode as EvmeDex.Server.Engine.InterviewNode;
			if (dialogNode != null)
				this._engine.PushTemplate(dialogNode.TemplateOfOrigin);

			if (intNode.Type == InterviewNodeType.Dialog) 
				this._engine.PushRpt(dialogNode.Dialog.Name, null, null, SortDirection.None, null, SortDirection.None, null, false);
			StringBuilder ansSummary = new StringBuilder();

			if (dialogNode != null) {
				// A plain Dialog node renders no table of its own unless it is a spreadsheet;
				// other node types render their own dialog table.
				if (dialogNode.Type != InterviewNodeType.Dialog ||
					(dialogNode as RepeatNode).IsSpreadsheet) {
					ansSummary.Append(GetAnsSumHtml_Dlg(dialogNode));
				}
			}

			foreach (EvmeDex.Server.Engine.InterviewNode kid in intNode.Children) {
				// Spreadsheet rows are skipped here because the spreadsheet's table already
				// renders them row by row.
				if (!kid.IsSpreadsheetRow) {
					ansSummary.Append(GetAnsSumHtml(kid));
				}
			}

			// The engine's repeat counter advances once per instance, and the pops mirror the
			// pushes above in reverse order.
			if (intNode.Type == InterviewNodeType.DynamicInstance)
				this._engine.IncRpt();
			if (intNode.Type == InterviewNodeType.Dialog)
				this._engine.PopRpt();
			
			if (dialogNode != null)
				this._engine.PopTemplate(dialogNode.TemplateOfOrigin);
			return ansSummary.ToString();
		}

		// used by GetAnswerSummary()
		// Returns a string of HTML from a Dialog Node.
		private string GetAnsSumHtml_Dlg( EvmeDex.Server.Engine.InterviewNode kidDlg ) {

			// Nodes that are neither shown in the outline nor placed on their parent add nothing.
			if (!kidDlg.ShowInOutline && !kidDlg.IsOnParent) {
				return string.Empty;
			}

			string dlgName = CheckForDotCodes(kidDlg.Caption);

			StringBuilder ansSummary = new StringBuilder();

			// Borders apply only in the two-column layout: Plain gives border 1 with no cell
			// spacing, Sculptured gives border 2.
			ansSummary.Append("<br><br><table class='HDASDlg' width=100%");
			if (_ansSumColumns == 2) {
				if (_ansSumBorders == AnswerSummaryBorders.Plain) {
					ansSummary.Append(" border='1' cellspacing='0' ");
				}
				if (_ansSumBorders == AnswerSummaryBorders.Sculptured) {
					ansSummary.Append(" border='2' ");
				}
			}
			ansSummary.Append(">");

			ansSummary.Append("<tr width=100%><td class='HDASDlgTitle' colspan=2>");
			ansSummary.Append(dlgName);
			ansSummary.Append("<br></td></tr>");

			// We only need to iterate once through for a normal dlg that is not on a repeat
			var dr = kidDlg as EvmeDex.Server.Engine.RepeatNode;
			if (dr != null && dr.IsSpreadsheet) {
				// The ai == 0 clause guarantees at least one row. With 0 answered iterations, row
				// 0 still appears; with 3, rows 0, 1 and 2 appear.
				for (int ai = 0; (ai == 0) || (ai < dr.AnsweredIterationCount); ai++) {
					if (dr.Children[ai] != null) {
						ansSummary.Append(GetAnsSumHtml_ChildVars(dr.Children[ai], dr.Children[ai].Indices, ai));
					}
				}
			} else {
				// A non-spreadsheet dialog passes its own indices, so its answers are read at its
				// repeat position.
				ansSummary.Append(GetAnsSumHtml_ChildVars(kidDlg, kidDlg.Indices, 0));
			}


			ansSummary.Append("</table>");

			return ansSummary.ToString();
		}

		// Returns formatted HTML based in Variable properties and Answers
		private string GetAnsSumHtml_Var(EvmeDex.Server.Engine.DialogItemNode pVar, int rptIter, bool bShowIterationBrackets, int[] rptNdx) {
			StringBuilder ansSummary = new StringBuilder();
			DialogItemType type = pVar.DialogItem.Type;

			// Answerable types render a prompt cell and an answer cell, label-like types render
			// one spanning row, and any other type renders nothing.
			if (type == DialogItemType.Text || type == DialogItemType.Number || type == DialogItemType.Date
				|| type == DialogItemType.TrueFalse || type == DialogItemType.MultipleChoice) {
				ansSummary.Append("<tr width=100%>");

				// Variable Title
				Variable v = pVar.DialogItem as Variable;
				// Placeholder for unanswered values; in two columns without borders it becomes a
				// non-breaking space.
				string strNoAnswer = "_________________";
				string strPrompt = CheckForDotCodes(pVar.Caption);
				strPrompt = EvmeDex.Server.Engine.InterviewNode.FixAmpersands(strPrompt, strPrompt.Contains("&amp;"));
				// A caption of exactly "NONE" (ordinal, case-sensitive) means no prompt is shown.
				if (string.CompareOrdinal(strPrompt, "NONE") == 0) {
					strPrompt = "";
				}

				// Append the iteration numbers for repeated fields
				if (bShowIterationBrackets) {
					// Spreadsheet cells get a 1-based index tag; indices [0,2,-1] add " [1,3]".
					strPrompt = strPrompt + HDASRptTag(rptNdx);
				}

				string bul1 = string.Empty;
				string pad1 = string.Empty;
				string bul2 = string.Empty;
				string pad2 = string.Empty;
				string align = string.Empty;

				// 1-column layout
				if (_ansSumColumns == 1) {
					// Prompt indentation pads both rows by 2.5em, and answer indentation then
					// overrides the answer row to 5em.
					if (_ansSumIndentPrompts) {
						pad1 = "padding-left:2.5em;";
						pad2 = "padding-left:2.5em;";
					}
					if (_ansSumBulletPrompts) {
						bul1 = bul1 + "&bull;";
					}
					if (_ansSumIndentAnswers) {
						pad2 = "padding-left:5.0em;";
					}
					if (_ansSumBulletAnswers) {
						bul2 = bul2 + "&bull;";
					}
				}

				// 2-column layout
				else if (_ansSumColumns == 2) {
					// Only the answer cell gets a width, the second-column percentage, for example
					// " width:70% ".
					align = align + " width:" + _ansSumCol2Width + "% ";
					if (_ansSumBorders == AnswerSummaryBorders.None) {
						strNoAnswer = "&nbsp;";
					}
				}

				ansSummary.Append("<td class='HDASVarPrompt' style='" + pad1 + "' >" + bul1 + strPrompt + "</td>");

				if (_ansSumColumns == 1) {
					// In one column the answer sits in a new row beneath the prompt; in two
					// columns it is a sibling cell.
					ansSummary.Append("</tr><tr><td class='HDASAnsValue' style='" + pad2 + "'>");
				} else {
					ansSummary.Append("<td class='HDASAnsValue' style='" + align + "' >");
				}

				// Answered state is read at the repeat position, and a variable with no answer
				// record counts as unanswered.
				bool bAnsInXML = (_engine.GetAnswer(v.Name, v.ValueType) == null) ? false :
					   _engine.GetAnswer(v.Name, v.ValueType).GetAnswered(rptNdx);

				string strValue = strNoAnswer;
				switch (pVar.DialogItem.Type) {
					case DialogItemType.Text:
						if (bAnsInXML) {
							strValue = _engine.GetAnswerValue<TextValue>(v.Name, ValueType.Text, rptNdx).Value;
						}
						break;

					case DialogItemType.Date:
						if (bAnsInXML) {
							strValue = _engine.GetAnswerValue<DateValue>(v.Name, ValueType.Date, rptNdx).Value.ToLongDateString();
						}
						break;

					case DialogItemType.Number:
						if (bAnsInXML) {
							// Fixed-point format with the variable's decimal places: 2 places turn
							// 3.14159 into "3.14".
							strValue = _engine.GetAnswerValue<NumberValue>(v.Name, ValueType.Number, rptNdx).Value.ToString(string.Format("F{0}", (v as NumberVariable).DecimalPlaces));
						}
						break;

					case DialogItemType.TrueFalse:
						// True/false values render as two text radio markers: both empty when
						// unanswered, otherwise X beside yes or no.
						if (!bAnsInXML) {
							strValue = "( ) " + Locale.GetStr("ui_yes") + "  ( ) " + Locale.GetStr("ui_no");
						} else {
							// Using ( ) instead of <input> in the answer summary
							TrueFalseValue tfVal = _engine.GetAnswerValue<TrueFalseValue>(v.Name, ValueType.TrueFalse, rptNdx);
							var bTFval = tfVal.Value;
							strValue = "(" + (bTFval ? "X" : " ") + ") " + Locale.GetStr("ui_yes") + "  (" + (bTFval ? " " : "X") + ") " + Locale.GetStr("ui_no");
						}
						break;

					case DialogItemType.MultipleChoice:
						if (bAnsInXML) {
							MultipleChoiceValue mcVal = _engine.GetAnswerValue<MultipleChoiceValue>(v.Name, ValueType.MultipleChoice, rptNdx);
							// A single choice shows its option prompt only when an option stored
							// under that key also has exactly that Name; otherwise the raw answer
							// is HTML-encoded. An empty result keeps the placeholder.
							if (mcVal.Choices.Length == 1) {
								string mcResolvedValue = string.Empty;
								var options = pVar.GetOptions();
								if (options.Contains(mcVal.Choices[0])
									&& options[mcVal.Choices[0]].Name == mcVal.Choices[0]) {
									// In order to match up with the client code, we are resolving the prompt from its actual option value, but
									// passing in the answer value, rather than the node [label] id, as the client code does.
									mcResolvedValue = options[mcVal.Choices[0]].Prompt;
								} else {
									mcResolvedValue = HttpUtility.HtmlEncode(mcVal.Choices[0]);
								}

								if (!string.IsNullOrEmpty(mcResolvedValue)) {
									strValue = "(X) " + CheckForDotCodes(mcResolvedValue);
								}
							} else if (mcVal.Choices.Length > 1) {
								// Each choice becomes one "[X]" line ending in "\r", and with
								// bulleted answers every line but the first gets a bullet. Here a
								// matching key alone is enough to use the option prompt.
								strValue = "";
								int numChoices = mcVal.Choices.Length;
								for (int i = 0; i < numChoices; i++) {
									string mcResolvedValue = string.Empty;
									var options = pVar.GetOptions();
									if (options.Contains(mcVal.Choices[i])) {
										// In order to match up with the client code, we are resolving the prompt from its actual option value, but
										// passing in the answer value, rather than the node [label] id. as the client code does.
										mcResolvedValue = options[mcVal.Choices[i]].Prompt;
									} else {
										mcResolvedValue = HttpUtility.HtmlEncode(mcVal.Choices[i]);
									}

									if (!string.IsNullOrEmpty(mcResolvedValue)) {
										strValue += ((_ansSumBulletAnswers && i > 0) ? "&bull;" : "") + "[X] " + CheckForDotCodes(mcResolvedValue) + "\r";
									}
								}
							}
							// The joined text goes through dot-code parsing once more, after each
							// prompt was already parsed.
							strValue = CheckForDotCodes(strValue);
						}
						break;
				}

				// Other values are escaped: angle brackets become entities, then %%lt%% and %%gt%%
				// markers become entities, then carriage returns become <br/>. A text answer
				// "a\r\nb" thus yields "a<br/>\nb". Multiple-choice output skips this step because
				// it comes from the HTML formatter.
				if (pVar.DialogItem.Type != DialogItemType.MultipleChoice) {
					strValue = strValue.Replace("<", "&lt;").Replace(">", "&gt;");
					strValue = strValue.Replace("%%lt%%", "&lt;").Replace("%%gt%%", "&gt;");
					strValue = strValue.Replace("\r", "<br/>");
				}

				// Value
				ansSummary.Append(bul2);
				// bul2 is empty unless the layout has one column with bulleted answers.
				ansSummary.Append(strValue);
				ansSummary.Append("</td>");
				ansSummary.Append("</tr>");
			}
			else if (type == DialogItemType.Label || type == DialogItemType.LongLabel
					 || type == DialogItemType.Include || type == DialogItemType.Image) {
				// Add a row so that we get nice spacing for labels instead of having it look like a field.

				string strLabel = CheckForDotCodes(pVar.Caption);
				// Labels whose caption is empty or "NONE" produce no row. In two columns the cell
				// spans both columns; in one column it takes the prompt indent.
				if (!string.IsNullOrEmpty(strLabel) && !string.Equals(strLabel, "NONE", StringComparison.Ordinal)) {
					string pad1 = string.Empty;
					string align = string.Empty;
					if (_ansSumColumns == 1) {
						if (_ansSumIndentPrompts) {
							pad1 = "padding-left:2.5em;";
						}
					} else if (_ansSumColumns == 2) {
						align += " colspan='2'";
					}
					ansSummary.Append("<tr><td class='HDASDlgElem' style='" + pad1 + "'" + align + ">" + strLabel + "</td>");
					ansSummary.Append("</tr>");
				}
			}
			return ansSummary.ToString();
		}

		// Generates the string of index numbers reflecting the position of the value
		// in its iteration set. Note that the numbering here is 1-based.
		private string HDASRptTag(int[] rptNdx) {
			var sb = new StringBuilder();

			// Stops at the first -1, which ends the used levels: [1,-1,4] gives " [2]", and an
			// array starting with -1 gives an empty string.
			for (int i = 0; i < rptNdx.Length; i++) {
				if (rptNdx[i] == -1) {
					break;
				}
				if (sb.Length > 0) {
					sb.Append(",");
				}
				sb.Append(rptNdx[i] + 1);
			}
			if (sb.Length > 0) {
				sb.Insert(0, " [");
				sb.Append("]");
			}
			return sb.ToString();
		}

		/// <summary>
		/// Returns a string containing the indices of the current iteration of the repeat node.
		/// </summary>
		/// <returns></returns>
		[ScriptableMember]
		public string GetCurrentRepeatIndex() {
			//This will return something like "0:2"
			EvmeDex.Server.Engine.InterviewNode node = this._engine.CurrentOutlineNode;
			// With no current outline node, a four-level string of -1 values is returned.
			if (node == null) {
				return "-1:-1:-1:-1";
			}
			int[] indices = node.Indices;

			StringBuilder sb = new StringBuilder();
			// Unlike HDASRptTag, the indices stay 0-based and are joined by colons: [0,2,-1,-1]
			// gives "0:2", and all -1 gives an empty string.
			for (int i = 0; i < indices.Length; i++) {
				if (indices[i] == -1) {
					break;
				}
				if (sb.Length > 0) {
					sb.Append(":");
				}
				sb.Append(indices[i]);
			}
			return sb.ToString();
		}

		#region Bookmarks

		[ScriptableMember]
		public string GetBookmark() {
			// The engine produces and consumes the bookmark string; Engine_NavigatedJS also calls
			// GotoBookmark when a bookmark is queued on the engine.
			return _engine.GetBookmark();
		}

		[ScriptableMember]
		public void GotoBookmark(string bookmark) {
			_engine.GotoBookmark(bookmark);
		}

		#endregion


	}
}
