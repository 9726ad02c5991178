/*
 * Hosts one interview screen: a toolbar grid of image and text buttons, an outline tree that sits
 * in the left column of the Interview grid or is shown in a dropdown popup, and a DialogControl in
 * column 2. The constructor wires engine, interview and dialog events and pushes the control onto
 * InterviewStack, but the toolbar and outline are built only once, when the engine first reports
 * UIState.NormalInterview. Each toolbar button is a Border whose Tag holds a ToolbarButton
 * carrying its images, tooltips and click and active-state delegates; hovering, pressing,
 * refreshing and changing images all redraw through UpdateToolbarButtonAsync. Custom toolbar
 * buttons and navigation bar definitions come from the page's HDAPI script object, which calls
 * back through the two enumerator classes. Visibility requests for buttons that do not exist yet
 * are parked in _hiddenToolbarButtons and applied when the button is added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Browser;
using System.Windows.Threading;
using EvmeDex.Server.Engine;
using EvmeDex.Server.Dialog;

namespace EvmeDex.Server.Interview
{
    public partial class InterviewControl : UserControl, IInterview
    {
        /// <summary>
        /// Internal IDs of the built-in buttons. They key _buttonImageNames and become
        /// ToolbarButton.ID, so every lookup by API ID compares against these strings after
        /// GetToolbarButtonInternalName has mapped the ID.
        /// </summary>
        private static readonly string s_docPreviewButton = "btndp";
        private static readonly string s_answerSummaryButton = "btnas";
        private static readonly string s_saveAnswersButton = "btnsv";
        private static readonly string s_outlineButton = "btnol";
        private static readonly string s_outlineDropDownButton = "btnod";
        private static readonly string s_pageModeButton = "btnpg";
        private static readonly string s_resourceButton = "btnrs";
        /// <summary>
        /// The help button is built as a text-only button, so it has no entry in _buttonImageNames
        /// and is never passed to AddStandardToolbarButton.
        /// </summary>
        private static readonly string s_helpButton = "btnhp";

        // Update flags that require the whole outline tree to be rebuilt
        private const int OutlineRefreshFlags = 0x5E2800;

        /// <summary>
        /// Image names for the four visual states of a built-in button. A null name means that
        /// state has no image of its own, and UpdateToolbarButton falls back to the normal image.
        /// The fields are mutable so that SetToolbarButtonImage can change the names before the
        /// button is created.
        /// </summary>
        private class ButtonImageNames
        {
            public string imageNormal;
            public string imageHot;
            public string imageActive;
            public string imageActiveHot;

            public ButtonImageNames(string imageNormal, string imageHot, string imageActive, string imageActiveHot)
            {
                this.imageNormal = imageNormal;
                this.imageHot = imageHot;
                this.imageActive = imageActive;
                this.imageActiveHot = imageActiveHot;
            }
        }

        /// <summary>
        /// Shared by AddCustomToolbarButton and
        /// CustomToolbarButtonEnumerator.RegisterToolbarButton. The returned string is the button's
        /// generated ID, which comes back later in the _clickCustTBBtn and _custTBBtnIsActive
        /// script calls.
        /// </summary>
        public delegate string AddCustomToolbarButtonDel(string imageNormal, string imageHot, string statusText, string toolTip, bool hasActiveState, string imageActive, string imageActiveHot, string toolTipActive, int buttonIndex, string textOnlyCaption);

        /// <summary>
        /// Shared by DefineCustomNavigationbarButton and CustomNavigationbarButtonEnumerator. The
        /// integer arguments are mapped to enums by the GetHDNav* helpers.
        /// </summary>
        public delegate string DefineCustomNavigationbarButtonDel(int buttonType, bool hasEnabledState, string buttonText, string tooltip, string imageName, int navGroup, int buttonIndex, int separator, string buttonName);

        private Engine.Interview _interview;
        private OutlineControl _outlineControl;
        private DialogControl _dialogControl;
        /// <summary>
        /// Guards _engine_ChangeUIState, so the toolbar and outline are built only the first time
        /// the interview reaches NormalInterview.
        /// </summary>
        private bool _interviewInitialized;

        /// <summary>
        /// Backing field for OutlineVisibility. It starts as Visible, so the setter does layout
        /// work only when the value really changes.
        /// </summary>
        private Visibility _outlineVisibility;
        /// <summary>
        /// Outline width to restore when the outline is shown again; NaN means no usable width was
        /// remembered. The show branch of OutlineVisibility only runs after a hide, and the hide
        /// always writes this field, so the default 0 is never read.
        /// </summary>
        private double _outlineWidth;
        /// <summary>
        /// _outlineImageIndex and _dropdownImageIndex hold the values returned when the toggle and
        /// dropdown buttons were added, or -1 when a button was not added. Both are used to index
        /// Toolbar.Children.
        /// </summary>
        private int _outlineImageIndex;
        private int _dropdownImageIndex;
        /// <summary>
        /// Created only when a dropdown button exists. It stays null otherwise, and every handler
        /// that reads it either checks for null or is registered only alongside it.
        /// </summary>
        private Popup _outlinePopup;

        /// <summary>
        /// Internal names of buttons that were asked to be hidden before they were added. The set
        /// is created lazily, and each entry is consumed when its button is added.
        /// </summary>
        private HashSet<string> _hiddenToolbarButtons;
        /// <summary>
        /// Custom buttons that have an active state. Their state lives in script, so they are
        /// redrawn whenever dialog content is refreshed.
        /// </summary>
        private List<FrameworkElement> _customActiveStateToolbarButtons;
        private Dictionary<string, ButtonImageNames> _buttonImageNames;

        /// <summary>
        /// Must run before any AddStandardToolbarButton call, because that call indexes this
        /// dictionary and would throw for a missing ID. Only the outline and page-mode buttons get
        /// an active image. Other toggles, such as the resource button, show their normal image
        /// while active.
        /// </summary>
        private void InitButtonImageNames()
        {
            _buttonImageNames = new Dictionary<string, ButtonImageNames>();
            _buttonImageNames[s_docPreviewButton] = new ButtonImageNames("hdtb-btndp", null, null, null);
            _buttonImageNames[s_answerSummaryButton] = new ButtonImageNames("hdtb-btnas", null, null, null);
            _buttonImageNames[s_saveAnswersButton] = new ButtonImageNames("hdtb-btnsv", null, null, null);
            _buttonImageNames[s_outlineButton] = new ButtonImageNames("hdtb-btnol", null, "hdtb-btnolc", null);
            _buttonImageNames[s_outlineDropDownButton] = new ButtonImageNames("hdtb-btnod", null, null, null);
            _buttonImageNames[s_pageModeButton] = new ButtonImageNames("hdtb-btnpg", null, "hdtb-btnpgc", null);
            _buttonImageNames[s_resourceButton] = new ButtonImageNames("hdtb-btnrs", null, null, null);
        }

        public InterviewControl(Engine.Engine engine, Engine.Interview interview)
        {
            // Creates the XAML-named elements used below, such as Interview, Toolbar,
            // OutlineDialogSplitter, HDIcon and TemplateTitle.
            InitializeComponent();
            InitButtonImageNames();

            // Hook into the ChangeUIState event so we know when to add toolbar buttons and outline.
            engine.ChangeUIState += (_engine_ChangeUIState);

            _interview = interview;
            _interview.RefreshDialogContent += (_interview_RefreshDialogContent);
            // Pairs with PushInterview below, so the stack stays balanced when the interview
            // closes.
            _interview.Closing += (s, e) =>
            {
                InterviewStack.PopInterview();
            };

            // The dialog goes into row 0, column 2 of the Interview grid. Column 0 is the one
            // whose width OutlineVisibility sets.
            _dialogControl = new DialogControl(_interview);
            _dialogControl.FocusLeaving += (_dialogControl_FocusLeaving);
            _dialogControl.SetValue(Grid.RowProperty, 0);
            _dialogControl.SetValue(Grid.ColumnProperty, 2);
            Interview.Children.Add(_dialogControl);

            InterviewStack.PushInterview(this);

            // Handles Shift+Tab from the splitter back to the outline; forward Tab from the
            // outline is handled in _outlineControl_KeyDown.
            OutlineDialogSplitter.KeyDown += new System.Windows.Input.KeyEventHandler(OutlineDialogSplitter_KeyDown);

            // The outline indexes start at -1, meaning absent. InsertToolbarColumn and the outline
            // visibility helpers test for this value.
            _interviewInitialized = false;
            _outlineVisibility = Visibility.Visible;
            _outlineImageIndex = -1;
            _dropdownImageIndex = -1;
            _outlinePopup = null;

            // If HDIcon's Tag is not a ToolbarButton, Toolbar_ImageFailed only swaps the displayed
            // source for the missing-image sprite.
            ToolTipService.SetToolTip(HDIcon, this._interview.GetResourceString("ui_logo"));
            HDIcon.ImageFailed += Toolbar_ImageFailed;
        }

        /// <summary>
        /// Runs on every UI state change but acts once. Standard buttons pass buttonIndex -1, which
        /// InsertToolbarColumn clamps to the last slot, so they appear in the order they are added
        /// here; custom buttons added afterwards may ask for earlier slots. If anything throws
        /// before the end, _interviewInitialized stays false and the next NormalInterview
        /// notification tries again.
        /// </summary>
        void _engine_ChangeUIState(object sender, ChangeUIStateEventArgs e)
        {
            if (!_interviewInitialized && e.State == UIState.NormalInterview)
            {
                // Assumes the event is raised by the Engine itself, because the sender is cast
                // directly.
                Engine.Engine engine = (Engine.Engine) sender;

                // Update the interview
                this.Title = engine.TemplateTitle;

                // Add button for Document Preview
                if (engine.DocPreviewEnabled)
                {
                    AddStandardToolbarButton(s_docPreviewButton, this.DocumentPreviewClicked, engine.GetResourceString("tb_dpt"), engine.GetResourceString("tb_dp"), null, null);
                }

                // Add button for Summary of Answers
                if (engine.AnswerSummaryEnabled)
                {
                    AddStandardToolbarButton(s_answerSummaryButton, this.AnswerSummaryClicked, engine.GetResourceString("tb_ast"), engine.GetResourceString("tb_as"), null, null);
                }

                // Add button for Save Answers
                if (!string.IsNullOrEmpty(engine.SaveAnswersUrl))
                {
                    AddStandardToolbarButton(s_saveAnswersButton, this.SaveAnswersClicked, engine.GetResourceString("tb_svt"), engine.GetResourceString("tb_sv"), null, null);
                }

                // Setup outline
                if (engine.PreferenceCache.HideInterviewOutline)
                {
                    this.OutlineVisibility = Visibility.Collapsed;
                }
                else
                {
                    _outlineControl = new OutlineControl();
                    _outlineControl.NodeSelected += (_outlineControl_NodeSelected);
                    _outlineControl.KeyDown += new System.Windows.Input.KeyEventHandler(_outlineControl_KeyDown);
                    this.Interview.Children.Add(_outlineControl);

                    // A non-positive initial width leaves the column width as defined in XAML.
                    if (engine.InterviewOutlineInitialWidth > 0)
                    {
                        this.Interview.ColumnDefinitions[0].Width = new GridLength(engine.InterviewOutlineInitialWidth);
                    }

                    // Subscribed only here, because the handler dereferences _outlineControl.
                    _interview.RefreshOutline += (_interview_RefreshOutline);

                    // When the user may toggle the outline, both a toggle button and a dropdown
                    // button are added, and the outline's own close image can also hide it.
                    if (_interview.PreferenceCache.OutlineVisibleMod)
                    {
                        _outlineImageIndex = AddStandardToolbarButton(s_outlineButton, this.OutlineClicked, engine.GetResourceString("tb_olt"), engine.GetResourceString("tb_ol1"), this.OutlineActive, engine.GetResourceString("tb_ol0"));
                        _dropdownImageIndex = AddStandardToolbarButton(s_outlineDropDownButton, this.OutlineDropdownClicked, engine.GetResourceString("tb_odt"), engine.GetResourceString("tb_od"), this.OutlineDropdownActive, null);

                        // Since the outline toggle button will show/hide in response to user's actions, show/hide the
                        // close button of an open outline instead.
                        (this.Toolbar.Children[_outlineImageIndex] as FrameworkElement).Margin = new Thickness(0);
                        _outlineControl.CloseImage.MouseLeftButtonUp += CloseImage_MouseLeftButtonUp;
                    }
                    else
                    {
                        // Without the toggle preference there are two cases. An initially visible
                        // outline stays docked with no close image and no dropdown. An initially
                        // hidden outline gets only a dropdown button, which reuses the outline
                        // button's ID, images and tooltips but opens the popup. In that case
                        // _outlineImageIndex stays -1.
                        if (engine.PreferenceCache.OutlineVisibleInitially)
                        {
                            _outlineControl.CloseImage.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            _dropdownImageIndex = AddStandardToolbarButton(s_outlineButton, this.OutlineDropdownClicked, engine.GetResourceString("tb_olt"), engine.GetResourceString("tb_ol1"), this.OutlineDropdownActive, engine.GetResourceString("tb_ol0"));
                            _outlineControl.CloseImage.Visibility = Visibility.Collapsed;
                        }
                    }

                    // Setup Popup
                    if (_dropdownImageIndex >= 0)
                    {
                        OutlinePopupControl popupContainer = new OutlinePopupControl();
                        _outlinePopup = new Popup();
                        _outlinePopup.Child = popupContainer;
                        _outlinePopup.Opened += _outlinePopup_Opened;
                        _outlinePopup.Closed += _outlinePopup_Closed;
                        this.SizeChanged += InterviewControl_SizeChanged;
                    }

                    // Even if the value is unchanged, the setter always runs the dropdown and
                    // close-image visibility updates, so the buttons added above are synchronised
                    // here.
                    this.OutlineVisibility = engine.PreferenceCache.OutlineVisibleInitially ? Visibility.Visible : Visibility.Collapsed;
                }

                // Setup page view
                if (engine.PreferenceCache.SinglePageMod)
                {
                    AddStandardToolbarButton(s_pageModeButton, this.PageModeClicked, engine.GetResourceString("tb_pgt"), engine.GetResourceString("tb_pg1"), this.PageModeActive, engine.GetResourceString("tb_pg0"));
                }

                // Setup resource pane
                _dialogControl.ResourcePaneVisibility = engine.PreferenceCache.ResourcePaneVisibleInitially ? Visibility.Visible : Visibility.Collapsed;
                if (engine.PreferenceCache.ResourcePaneVisibleMod)
                {
                    AddStandardToolbarButton(s_resourceButton, this.ResourceClicked, engine.GetResourceString("tb_rst"), engine.GetResourceString("tb_rs1"), this.ResourceActive, engine.GetResourceString("tb_rs0"));
                }

                // Setup Help button
                string helpCaption = engine.GetResourceString("ui_helpcaption");
                // Falls back to a fixed caption when the resource string is missing or empty, so
                // the text button never shows blank.
                if (string.IsNullOrEmpty(helpCaption)) helpCaption = "Help";
                // The help button is always added as a text button with no active state, appended
                // after the buttons above.
                AddToolbarTextButton(s_helpButton, this.HelpClicked, engine.GetResourceString("tb_hlp"), engine.GetResourceString("ui_help"), null, null, helpCaption, -1);

                // Setup custom toolbar and nav bar buttons
                ScriptObject objHDAPI = HtmlPage.Window.Eval("HDAPI") as ScriptObject;
                objHDAPI.Invoke("_enumCustTBBtns", new CustomToolbarButtonEnumerator(this.AddCustomToolbarButton));
                objHDAPI.Invoke("_enumCustNBBtns", new CustomNavigationbarButtonEnumerator(this.DefineCustomNavigationbarButton));
                _dialogControl.ApplyCustomNavigationbarButtonDefinitions(CustomNavigationbar.ButtonDefinitions);

                _interviewInitialized = true;
            }
        }

        /// <summary>
        /// Only custom toggle buttons are redrawn here, because their active state is answered by
        /// script and may depend on dialog content. Passing null keeps each button's current hover
        /// state.
        /// </summary>
        void _interview_RefreshDialogContent(object sender, RefreshInterviewEventArgs e)
        {
            if (_customActiveStateToolbarButtons != null)
            {
                foreach (var b in _customActiveStateToolbarButtons)
                {
                    UpdateToolbarButtonAsync(b, null);
                }
            }
        }

        /// <summary>
        /// Backward exit with the outline collapsed wraps focus to the dialog's first control; with
        /// the outline visible, the default tab order is left alone. Forward exit goes to the
        /// splitter when the outline is shown, otherwise to the dialog's last control.
        /// </summary>
        private void _dialogControl_FocusLeaving(object sender, FocusLeavingEventArgs e)
        {
            if (e.FocusDirection == FocusDirection.Backward)
            {
                if (OutlineVisibility == Visibility.Collapsed)
                {
                    _dialogControl.SetFocusToFirstControl();
                }
            }
            else // FocusDirection == FocusDirection.Forward
            {
                if (OutlineVisibility == Visibility.Visible)
                {
                    OutlineDialogSplitter.Focus();
                }
                else
                {
                    _dialogControl.SetFocusToLastControl();
                }
            }
        }

        /// <summary>
        /// PageUp or PageDown without modifiers moves by question, and with Ctrl moves by page.
        /// Ctrl+Home restarts and Ctrl+End generates. Ctrl is tested as a bit, so Ctrl+Shift also
        /// matches, while Shift alone does nothing. Handled takes DoNavigation's result, so a
        /// refused navigation still reaches base and parent handlers.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.PageUp: // Shortcut keys for Previous Question
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        e.Handled = _dialogControl.DoNavigation(NavigateOperation.Prev);
                    }
                    else if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                    {
                        e.Handled = _dialogControl.DoNavigation(NavigateOperation.PrevPage);
                    }
                    break;
                case Key.PageDown: // Shortcut keys for Next Question
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        e.Handled = _dialogControl.DoNavigation(NavigateOperation.Next);
                    }
                    else if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                    {
                        e.Handled = _dialogControl.DoNavigation(NavigateOperation.NextPage);
                    }
                    break;
                case Key.Home:
                    if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                    {
                        e.Handled = _dialogControl.DoNavigation(NavigateOperation.Restart);
                    }
                    break;
                case Key.End: // Shortcut keys for generate
                    if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                    {
                        e.Handled = _dialogControl.DoNavigation(NavigateOperation.Generate);
                    }
                    break;
            }

            base.OnKeyDown(e);
        }

        #region IInterview Members

        /// <summary>
        /// The title is stored only in the TemplateTitle text block, and _engine_ChangeUIState sets
        /// it from the engine's template title.
        /// </summary>
        public string Title
        {
            get { return this.TemplateTitle.Text; }
            set { this.TemplateTitle.Text = value; }
        }

        /// <summary>
        /// This control provides no script-link element or computation variable to the IInterview
        /// contract.
        /// </summary>
        public string ScriptLinkDialogElementName
        {
            get { return null; }
        }

        public string ComputationVariableName
        {
            get { return null; }
        }

        public DialogControl DialogControl
        {
            get { return _dialogControl; }
        }

        public void CloseInterview()
        {
        }
        #endregion

        #region Toolbars

        // Map button IDs sent in by API to the internal names
        private string GetToolbarButtonInternalName(string btnID)
        {
            if (String.IsNullOrEmpty(btnID))
                return btnID;

            if (btnID == "HDDocPreview")
                return s_docPreviewButton;
            else if (btnID == "HDAnsSummary")
                return s_answerSummaryButton;
            else if (btnID == "HDSaveAnswers")
                return s_saveAnswersButton;
            else if (btnID == "HDOutlineToggle")
                return s_outlineButton;
            else if (btnID == "HDInstUpdateToggle")
                return string.Empty;
            else if (btnID == "HDSinglePageToggle")
                return s_pageModeButton;
            else if (btnID == "HDResourcePaneToggle")
                return s_resourceButton;
            else if (btnID == "HDHelp")
                return s_helpButton;

            return btnID;
        }

        /// <summary>
        /// A null id makes ToolbarButton generate a GUID. For buttons without an active state, the
        /// active images and tooltip are discarded and no active delegate is set. The script's
        /// buttonIndex is passed to InsertToolbarColumn; for example, 0 places the button in the
        /// first slot after the icon and title.
        /// </summary>
        private string AddCustomToolbarButton(string imageNormal, string imageHot, string statusText, string toolTip, bool hasActiveState, string imageActive, string imageActiveHot, string toolTipActive, int buttonIndex, string textOnlyCaption)
        {
            buttonIndex = AddToolbarButton(null, this.CustomToolbarClicked, imageNormal, imageHot, statusText, toolTip, hasActiveState ? new ButtonActiveDel(CustomToolbarActive) : null, hasActiveState ? imageActive : null, hasActiveState ? imageActiveHot : null, hasActiveState ? toolTipActive : null, buttonIndex, textOnlyCaption);
            // Reads the new element back from Toolbar.Children using the returned index, and
            // records toggle buttons for refresh in _interview_RefreshDialogContent.
            FrameworkElement frameworkElem = this.Toolbar.Children[buttonIndex] as FrameworkElement;
            if (hasActiveState)
            {
                if (_customActiveStateToolbarButtons == null)
                    _customActiveStateToolbarButtons = new List<FrameworkElement>();
                _customActiveStateToolbarButtons.Add(frameworkElem);
            }

            ToolbarButton tbb = frameworkElem.Tag as ToolbarButton;
            // Returns the generated or given ID. Script uses it to identify this button in click
            // and active-state callbacks.
            return tbb.ID;
        }

        /// <summary>
        /// Swaps the failed image for the missing-image sprite. Any stored state image that is the
        /// same object as the failing source is also replaced, so later hover or active redraws do
        /// not put the broken image back.
        /// </summary>
        private void Toolbar_ImageFailed(object sender, ExceptionRoutedEventArgs e)
        {
            Image image = sender as Image;

            ImageSource missingImageSource = SpriteCache.GetImage("hd-img-missing", ImageState.Normal);

            ToolbarButton tbb = image.Tag as ToolbarButton;
            if (tbb != null)
            {
                if (image.Source == tbb.NormalBitmapImage)
                {
                    tbb.NormalBitmapImage = missingImageSource;
                }
                if (image.Source == tbb.NormalHotBitmapImage)
                {
                    tbb.NormalHotBitmapImage = missingImageSource;
                }
                if (image.Source == tbb.ActiveBitmapImage)
                {
                    tbb.ActiveBitmapImage = missingImageSource;
                }
                if (image.Source == tbb.ActiveHotBitmapImage)
                {
                    tbb.ActiveHotBitmapImage = missingImageSource;
                }
            }

            image.Source = missingImageSource;
        }

        /// <summary>
        /// Places a button by its slot among buttons, not by raw column. Columns 0 and 1 belong to
        /// the icon and title, so Count - 2 is the last slot. For example, with 5 columns and no
        /// outline pair, index -1 or 9 clamps to 3, becomes column 5, and is appended; index 0
        /// becomes column 2, and every element at column 2 or beyond shifts right. Only Grid.Column
        /// values change. Children is append-only, so the child indexes stored earlier stay valid.
        /// </summary>
        private int InsertToolbarColumn(FrameworkElement frameworkElem, int buttonIndex)
        {
            int atLastButtonCol = this.Toolbar.ColumnDefinitions.Count - 2;
            bool outlineToggleButtonPresent = _outlineImageIndex >= 0 && _dropdownImageIndex >= 0;
            if (outlineToggleButtonPresent)
            {
                // When both outline buttons exist, the last slot is reduced by one so a clamped
                // index does not land past the outline group.
                --atLastButtonCol;
            }

            if (buttonIndex < 0 || buttonIndex > atLastButtonCol)
            {
                buttonIndex = atLastButtonCol;
            }

            // The first two cells of the toolbar hold the icon and the title and should not be displaced
            // by update or insert. Shift the button index to account for them.
            buttonIndex += 2;

            // Since the dropdown outline button is the last visible button in the outline toggle button
            // group, it always stays at the right end of the toolbar. We can also think of it as belonging
            // to the newly added group of custom buttons. Therefore, if the new button has marched onto
            // the spot occupied by the dropdown outline button, bump up the button index to create a new
            // column for the new button.
            if (outlineToggleButtonPresent && buttonIndex >= Grid.GetColumn(this.Toolbar.Children[_dropdownImageIndex] as FrameworkElement))
            {
                ++buttonIndex;
            }

            // Insert a new column for this button
            this.Toolbar.ColumnDefinitions.Insert(buttonIndex, new ColumnDefinition() { Width = GridLength.Auto });

            // Increment the Grid.Column for any elements affected by this insert.
            for (int i = 0; i < this.Toolbar.Children.Count; ++i)
            {
                FrameworkElement child = this.Toolbar.Children[i] as FrameworkElement;
                if (child != null && Grid.GetColumn(child) >= buttonIndex)
                {
                    Grid.SetColumn(child, Grid.GetColumn(child) + 1);
                }
            }

            // Put this button in the inserted column
            Grid.SetColumn(frameworkElem, buttonIndex);
            // The returned value is the last column index after the insert. Callers store it and
            // use it to index Toolbar.Children.
            this.Toolbar.Children.Add(frameworkElem);
            return this.Toolbar.ColumnDefinitions.Count - 1;
        }

        /// <summary>
        /// Looks up the current image names, which SetToolbarButtonImage may already have changed,
        /// and appends the button at the end.
        /// </summary>
        private int AddStandardToolbarButton(string id, ButtonClickedDel clickedDel, string statusText, string toolTip, ButtonActiveDel activeDel, string toolTipActive)
        {
            ButtonImageNames names = _buttonImageNames[id];
            return AddToolbarButton(id, clickedDel, names.imageNormal, names.imageHot, statusText, toolTip, activeDel, names.imageActive, names.imageActiveHot, toolTipActive, -1, null);
        }

        /// <summary>
        /// A null normal image turns the request into a text button that uses textOnlyCaption.
        /// Otherwise a Border with an Image child is built. Both carry the ToolbarButton in Tag, so
        /// Toolbar_ImageFailed can find it from the Image.
        /// </summary>
        private int AddToolbarButton(string id, ButtonClickedDel clickedDel, string imageNormal, string imageHot, string statusText, string toolTip, ButtonActiveDel activeDel, string imageActive, string imageActiveHot, string toolTipActive, int buttonIndex, string textOnlyCaption)
        {
            if (imageNormal == null)
                return AddToolbarTextButton(id, clickedDel, statusText, toolTip, activeDel, toolTipActive, textOnlyCaption, buttonIndex);

            ToolbarButton tbb = new ToolbarButton(id, DialogControl.MayInvokeButton, clickedDel, imageNormal, imageHot, statusText, toolTip, activeDel, imageActive, imageActiveHot, toolTipActive);

            Border border = new Border() { Tag = tbb, Style = Application.Current.Resources["ToolbarButtonBorderStyle"] as Style };

            Image image = new Image() { Tag = tbb };
            image.Stretch = Stretch.None;
            image.ImageFailed += Toolbar_ImageFailed;

            border.Child = image;
            // Draws the initial image, background and tooltip before the element is inserted. For
            // a toggle button, the drawing happens whenever the active delegate answers.
            UpdateToolbarButtonAsync(border, false);

            border.MouseEnter += toolbarButton_MouseEnter;
            border.MouseLeave += toolbarButton_MouseLeave;
            border.MouseLeftButtonDown += toolbarButton_MouseLeftButtonDown;
            border.MouseLeftButtonUp += toolbarButton_MouseLeftButtonUp;

            // Check if a dynamic interview has registered this button as hidden initially. If so, hide it.
            if (!string.IsNullOrEmpty(id) && _hiddenToolbarButtons != null && _hiddenToolbarButtons.Contains(id))
            {
                border.Visibility = Visibility.Collapsed;
                _hiddenToolbarButtons.Remove(id);
            }

            return InsertToolbarColumn(border, buttonIndex);
        }

        /// <summary>
        /// Text buttons have a fixed height of 22. Their caption foreground reuses the toolbar's
        /// background brush. Because the Border's child is not an Image, UpdateToolbarButton
        /// changes only their background and tooltip.
        /// </summary>
        private int AddToolbarTextButton(string id, ButtonClickedDel clickedDel, string statusText, string toolTip, ButtonActiveDel activeDel, string toolTipActive, string captionText, int buttonIndex)
        {
            ToolbarButton tbb = new ToolbarButton(id, DialogControl.MayInvokeButton, clickedDel, null, null, statusText, toolTip, activeDel, null, null, toolTipActive);

            Border border = new Border() { Tag = tbb, Style = Application.Current.Resources["ToolbarButtonBorderStyle"] as Style, Height = 22 };

            TextBlock caption = new TextBlock();
            caption.VerticalAlignment = VerticalAlignment.Center;
            caption.Margin = new Thickness(3, 0, 3, 0);
            caption.FontWeight = FontWeights.Bold;
            caption.Foreground = this.Toolbar.Background;
            // An empty caption becomes a single space, so the TextBlock never has empty text.
            caption.Text = string.IsNullOrEmpty(captionText) ? " " : captionText;

            border.Child = caption;
            UpdateToolbarButtonAsync(border, false);

            border.MouseEnter += toolbarButton_MouseEnter;
            border.MouseLeave += toolbarButton_MouseLeave;
            border.MouseLeftButtonDown += toolbarButton_MouseLeftButtonDown;
            border.MouseLeftButtonUp += toolbarButton_MouseLeftButtonUp;

            // Check if a dynamic interview has registered this button as hidden initially. If so, hide it.
            if (!string.IsNullOrEmpty(id) && _hiddenToolbarButtons != null && _hiddenToolbarButtons.Contains(id))
            {
                border.Visibility = Visibility.Collapsed;
                _hiddenToolbarButtons.Remove(id);
            }

            return InsertToolbarColumn(border, buttonIndex);
        }

        /// <summary>
        /// Toggle buttons ask their active delegate, which may answer later (custom buttons answer
        /// from script), and draw when it answers. The optional transform lets a press preview the
        /// inverted state. Non-toggle buttons draw at once as inactive, and the transform is
        /// ignored for them.
        /// </summary>
        private void UpdateToolbarButtonAsync(FrameworkElement frameworkElement, bool? isHot, ButtonIsActiveTransformDel isActiveTransformDel = null)
        {
            ToolbarButton tbb = (ToolbarButton)frameworkElement.Tag;
            if (tbb.IsToggleButton)
            {
                tbb.CheckActive((bool isActive) =>
                {
                    UpdateToolbarButton(frameworkElement, isHot, isActiveTransformDel != null ? isActiveTransformDel(isActive) : isActive);
                });
            }
            else
            {
                UpdateToolbarButton(frameworkElement, isHot, false);
            }
        }

        /// <summary>
        /// A null isHot keeps the stored hover state. When active, the active-hot image is used if
        /// the button is hot and has one, otherwise the active image. If no active image exists,
        /// the normal or normal-hot image is used instead. For example, the resource button while
        /// active shows its normal image but the tb_rs0 tooltip.
        /// </summary>
        private void UpdateToolbarButton(FrameworkElement frameworkElement, bool? isHot, bool isActive)
        {
            Border border = (Border)frameworkElement;

            ToolbarButton tbb = (ToolbarButton)border.Tag;

            Image image = border.Child as Image;

            if (isHot.HasValue)
            {
                tbb.IsHot = isHot.Value;
            }

            ImageSource bitmapImage = null;
            string toolTip = null;

            if (isActive)
            {
                if (image != null)
                {
                    bitmapImage = tbb.IsHot && tbb.ActiveHotBitmapImage != null ? tbb.ActiveHotBitmapImage : tbb.ActiveBitmapImage;
                }

                // An empty active tooltip leaves toolTip null, so whatever tooltip the border
                // already has stays in place.
                if (!string.IsNullOrEmpty(tbb.ToolTipActive))
                {
                    toolTip = tbb.ToolTipActive;
                }
            }
            else if (!string.IsNullOrEmpty(tbb.ToolTip))
            {
                toolTip = tbb.ToolTip;
            }

            // Text and image buttons both show hover only through this background, which uses a
            // fixed colour when hot and white otherwise.
            border.Background = new SolidColorBrush(tbb.IsHot ? Color.FromArgb(255, 201, 212, 244) : Colors.White);

            if (image != null)
            {
                if (bitmapImage == null)
                {
                    bitmapImage = tbb.IsHot && tbb.NormalHotBitmapImage != null ? tbb.NormalHotBitmapImage : tbb.NormalBitmapImage;
                }

                // Reassigns the source only when it is a different object, so repeated hover
                // redraws do not reset the same image.
                if (image.Source == null || !object.ReferenceEquals(image.Source, bitmapImage))
                {
                    image.Source = bitmapImage;
                }
            }

            if (toolTip != null)
            {
                // Compares the current tooltip's string form, so the tooltip is replaced only when
                // its text changes.
                if (ToolTipService.GetToolTip(border) == null || ToolTipService.GetToolTip(border).ToString() != toolTip)
                {
                    ToolTipService.SetToolTip(border, toolTip);
                }
            }
        }

        /// <summary>
        /// Updates the stored names first, so a button added later picks them up, and then updates
        /// the live button if there is one. Empty names fall back as described in
        /// ToolbarButton.SetImages. A Border whose Tag is null but whose Image is named with the
        /// internal name gets only its source replaced, always treated as a URL.
        /// </summary>
        public void SetToolbarButtonImage(string btnID, string imageNormal, string imageHot, string imageActive, string imageActiveHot)
        {
            string internalName;

            // The dropdown button is addressable only through this method, because
            // GetToolbarButtonInternalName does not map HDOutlineDropDown.
            if (!string.IsNullOrEmpty(btnID) && btnID == "HDOutlineDropDown")
            {
                internalName = s_outlineDropDownButton;
            }
            else
            {
                internalName = this.GetToolbarButtonInternalName(btnID);
            }

            // Unmapped-to-empty IDs, such as HDInstUpdateToggle, stop here.
            if (string.IsNullOrEmpty(internalName))
                return;

            // Remember the images, so we know the names when we add the button for real, which may happen later
            // if a dynamic interview has loaded another dynamic interview that has changed button images.
            ButtonImageNames names;
            if (_buttonImageNames.TryGetValue(internalName, out names))
            {
                names.imageNormal = imageNormal;
                names.imageHot = imageHot;
                names.imageActive = imageActive;
                names.imageActiveHot = imageActiveHot;
            }

            foreach (UIElement element in this.Toolbar.Children)
            {
                FrameworkElement frameworkElement = element as FrameworkElement;
                if (frameworkElement != null)
                {
                    if (frameworkElement.Tag != null)
                    {
                        ToolbarButton tbb = frameworkElement.Tag as ToolbarButton;
                        if (tbb != null && tbb.ID == internalName)
                        {
                            tbb.SetImages(imageNormal, imageHot, imageActive, imageActiveHot);
                            UpdateToolbarButtonAsync(frameworkElement, null);
                            break;
                        }
                    }
                    else if (frameworkElement is Border)
                    {
                        Image image = (frameworkElement as Border).Child as Image;
                        if (image != null)
                        {
                            if (image.Name == internalName)
                            {
                                image.Source = ToolbarButton.GetImageSource(imageNormal, true);
                                break;
                            }
                        }
                    }
                }
            }
        }
        #endregion Toolbars

        #region StatusTextChanged event
        /// <summary>
        /// Raised with a button's status text on hover and with an empty string on leave.
        /// </summary>
        public event EventHandler<StatusTextEventArgs> StatusTextChanged;

        private void OnStatusTextChange(string statusText)
        {
            if (StatusTextChanged != null)
                StatusTextChanged(this, new StatusTextEventArgs(statusText));
        }
        #endregion

        #region Toolbar mouse handling
        /// <summary>
        /// Marks the button as hot and redraws it. Status text is sent only if the button has some.
        /// </summary>
        private void toolbarButton_MouseEnter(object sender, MouseEventArgs e)
        {
            FrameworkElement frameworkElement = (FrameworkElement)sender;
            UpdateToolbarButtonAsync(frameworkElement, true);

            ToolbarButton tbb = (ToolbarButton)frameworkElement.Tag;
            if (!string.IsNullOrEmpty(tbb.StatusText))
            {
                OnStatusTextChange(tbb.StatusText);
            }
        }

        /// <summary>
        /// Status text is cleared only by a button that set it, so leaving a button without status
        /// text does not wipe the text shown by another.
        /// </summary>
        private void toolbarButton_MouseLeave(object sender, MouseEventArgs e)
        {
            FrameworkElement frameworkElement = (FrameworkElement)sender;
            UpdateToolbarButtonAsync(frameworkElement, false);

            ToolbarButton tbb = (ToolbarButton)frameworkElement.Tag;
            if (!string.IsNullOrEmpty(tbb.StatusText))
            {
                OnStatusTextChange(string.Empty);
            }
        }

        private void toolbarButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement frameworkElement = (FrameworkElement)sender;

            // Show the pressed button in the state it will have after the click
            UpdateToolbarButtonAsync(frameworkElement, null, (bool isActive) => !isActive);
        }

        /// <summary>
        /// OnClick runs the click delegate only when the enable check allows it, and passes the
        /// button's own ID.
        /// </summary>
        private void toolbarButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement frameworkElement = (FrameworkElement)sender;
            ToolbarButton tbb = (ToolbarButton)frameworkElement.Tag;
            tbb.OnClick();
        }
        #endregion

        #region Custom toolbar processing
        // The following two classes (CustomToolbarButtonEnumerator and CustomNavigationbarButtonEnumerator) are used
        // to pass callin functions to the Javascript HDAPI for processing. Unfortunately Silverlight's ScriptableMemberAttribute
        // does not support use of custom types, so we cannot pass a delegate directly to HDAPI. We have to pass an object instead,
        // and HDAPI invokes it, thus invoking the delegate.
        public class CustomToolbarButtonEnumerator
        {
            private AddCustomToolbarButtonDel _addCustomToolbarButton;

            public CustomToolbarButtonEnumerator(AddCustomToolbarButtonDel addCustomToolbarButton)
            {
                _addCustomToolbarButton = addCustomToolbarButton;
            }

            /// <summary>
            /// Makes the method callable from browser script through Silverlight's HTML bridge.
            /// </summary>
            [ScriptableMember]
            public string RegisterToolbarButton(string imageNormal, string imageHot, string statusText, string toolTip, bool hasActiveState, string imageActive, string imageActiveHot, string toolTipActive, int buttonIndex, string textOnlyCaption)
            {
                return _addCustomToolbarButton(imageNormal, imageHot, statusText, toolTip, hasActiveState, imageActive, imageActiveHot, toolTipActive, buttonIndex, textOnlyCaption);
            }
        }

        /// <summary>
        /// State and delegates for one toolbar button, stored in its Border's and Image's Tag.
        /// Custom buttons get a GUID as their ID, and their image strings are treated as URLs
        /// unless reclassified in the constructor.
        /// </summary>
        private class ToolbarButton
        {
            private bool _isCustom;
            private string _id;
            private ButtonClickEnabledDel _clickEnabledDel;
            private ButtonClickedDel _clickedDel;

            private ImageSource _normalBitmapImage;
            private ImageSource _normalHotBitmapImage;
            private string _toolTip;

            private ButtonActiveDel _activeDel;
            private ImageSource _activeBitmapImage;
            private ImageSource _activeHotBitmapImage;
            private string _toolTipActive;

            private bool _isHot;
            private string _statusText;

            /// <summary>
            /// Custom images, or names containing a slash or backslash, become a BitmapImage from
            /// an absolute URL; other names are looked up as sprites. For example, "img/a.png"
            /// loads as a URL, while "hdtb-btnsv" comes from SpriteCache. The char checks use
            /// LINQ's Contains on the string.
            /// </summary>
            public static ImageSource GetImageSource(string path, bool isCustom)
            {
                if (isCustom || path.Contains('/') || path.Contains('\\')) // Likely relative path or URI
                    return new BitmapImage(HtmlFormatter.MakeAbsoluteUrl(path, false)); // Treat as URI
                else
                    return SpriteCache.GetImage(path, ImageState.Normal); // Treat as image name
            }

            /// <summary>
            /// Both delegates are required. An empty id marks the button as custom and generates a
            /// GUID. A custom button whose normal image has no slash is reclassified as non-custom,
            /// so all four of its image names are then read as sprite names. Active images and the
            /// active tooltip are kept only for toggle buttons.
            /// </summary>
            public ToolbarButton(string id, ButtonClickEnabledDel clickEnabledDel, ButtonClickedDel clickedDel, string imageNormal, string imageHot, string statusText, string toolTip, ButtonActiveDel activeDel, string imageActive, string imageActiveHot, string toolTipActive)
            {
                if (clickEnabledDel == null)
                    throw new ArgumentNullException("clickEnabledDel");
                if (clickedDel == null)
                    throw new ArgumentNullException("clickedDel");

                _isCustom = string.IsNullOrEmpty(id);
                _id = (_isCustom) ? Guid.NewGuid().ToString() : id;

                // We do not want to parse an image name that came from a custom toolbar into a URI
                if (_isCustom && imageNormal != null && !imageNormal.Contains('/') && !imageNormal.Contains('\\'))
                    _isCustom = false;

                _clickEnabledDel = clickEnabledDel;
                _clickedDel = clickedDel;

                if (!string.IsNullOrEmpty(imageNormal))
                    _normalBitmapImage = ToolbarButton.GetImageSource(imageNormal, _isCustom);

                if (!string.IsNullOrEmpty(imageHot))
                    _normalHotBitmapImage = GetImageSource(imageHot, _isCustom);

                _toolTip = toolTip;

                if (activeDel != null)
                {
                    _activeDel = activeDel;

                    if (!string.IsNullOrEmpty(imageActive))
                        _activeBitmapImage = GetImageSource(imageActive, _isCustom);

                    if (!string.IsNullOrEmpty(imageActiveHot))
                        _activeHotBitmapImage = GetImageSource(imageActiveHot, _isCustom);

                    _toolTipActive = toolTipActive;
                }

                _statusText = statusText;
            }

            /// <summary>
            /// After this call the normal image is never null: an empty name gives the
            /// missing-image sprite. Empty hot or active names become null, so UpdateToolbarButton
            /// uses its fallbacks. Active images change only for toggle buttons.
            /// </summary>
            public void SetImages(string imageNormal, string imageHot, string imageActive, string imageActiveHot)
            {
                if (!string.IsNullOrEmpty(imageNormal))
                {
                    _normalBitmapImage = ToolbarButton.GetImageSource(imageNormal, _isCustom);
                }
                else
                {
                    _normalBitmapImage = SpriteCache.GetImage("hd-img-missing", ImageState.Normal);
                }

                if (!string.IsNullOrEmpty(imageHot))
                {
                    _normalHotBitmapImage = GetImageSource(imageHot, _isCustom);
                }
                else
                {
                    _normalHotBitmapImage = null;
                }

                if (_activeDel != null)
                {
                    if (!string.IsNullOrEmpty(imageActive))
                    {
                        _activeBitmapImage = GetImageSource(imageActive, _isCustom);
                    }
                    else
                    {
                        _activeBitmapImage = null;
                    }

                    if (!string.IsNullOrEmpty(imageActiveHot))
                    {
                        _activeHotBitmapImage = GetImageSource(imageActiveHot, _isCustom);
                    }
                    else
                    {
                        _activeHotBitmapImage = null;
                    }
                }
            }

            public bool IsCustom { get { return _isCustom; } }

            public string ID { get { return _id; } }

            /// <summary>
            /// The enable check (DialogControl.MayInvokeButton for every button built here) gates
            /// the click. The ID is passed so that shared handlers such as CustomToolbarClicked
            /// know which button fired.
            /// </summary>
            public void OnClick()
            {
                if (_clickEnabledDel())
                {
                    _clickedDel(_id);
                }
            }

            public ImageSource NormalBitmapImage
            {
                get { return _normalBitmapImage; }
                set { _normalBitmapImage = value; }
            }

            public ImageSource NormalHotBitmapImage
            {
                get { return _normalHotBitmapImage; }
                set { _normalHotBitmapImage = value; }
            }

            public bool IsHot
            {
                get { return _isHot; }
                set { _isHot = value; }
            }

            public string ToolTip { get { return _toolTip; } }

            /// <summary>
            /// A button counts as a toggle exactly when it was built with an active delegate.
            /// </summary>
            public bool IsToggleButton { get { return _activeDel != null; } }

            /// <summary>
            /// The answer comes back through isActiveDel. Built-in toggles reply at once, while
            /// custom toggles reply from script through CustomToolbarActive.
            /// </summary>
            public void CheckActive(ButtonIsActiveDel isActiveDel)
            {
                if (_activeDel == null)
                {
                    isActiveDel(false);
                }

                _activeDel(_id, isActiveDel);
            }

            public ImageSource ActiveBitmapImage
            {
                get { return _activeBitmapImage; }
                set { _activeBitmapImage = value; }
            }

            public ImageSource ActiveHotBitmapImage
            {
                get { return _activeHotBitmapImage; }
                set { _activeHotBitmapImage = value; }
            }

            public string ToolTipActive { get { return _toolTipActive; } }

            public string StatusText { get { return _statusText; } }
        }
        #endregion

        #region Custom navigation bar processing
        // See the comment on CustomToolbarButtonEnumerator: HDAPI invokes this object, thus invoking the delegate.
        public class CustomNavigationbarButtonEnumerator
        {
            private DefineCustomNavigationbarButtonDel _defineCustomNavigationbarButton;

            public CustomNavigationbarButtonEnumerator(DefineCustomNavigationbarButtonDel defineCustomNavigationbarButton)
            {
                _defineCustomNavigationbarButton = defineCustomNavigationbarButton;
            }

            [ScriptableMember]
            public string RegisterNavigationbarButton(int buttonType, bool hasEnabledState, string buttonText, string tooltip, string imageName, int navGroup, int buttonIndex, int separator, string buttonName)
            {
                return _defineCustomNavigationbarButton(buttonType, hasEnabledState, buttonText, tooltip, imageName, navGroup, buttonIndex, separator, buttonName);
            }
        }

        /// <summary>
        /// Out-of-range script values fall back to the first enum member. For example, 7 maps to
        /// Prev; the same pattern is used in the two helpers below.
        /// </summary>
        private HDNavBtnType GetHDNavBtnType(int buttonType)
        {
            switch (buttonType)
            {
                case 0: return HDNavBtnType.Prev;
                case 1: return HDNavBtnType.Next;
                case 2: return HDNavBtnType.Action;
                case 3: return HDNavBtnType.Dialog;
                default: return HDNavBtnType.Prev;
            }
        }

        private HDNavBarCell GetHDNavBarCell(int navGroup)
        {
            switch (navGroup)
            {
                case 0: return HDNavBarCell.Primary;
                case 1: return HDNavBarCell.Secondary;
                case 2: return HDNavBarCell.External;
                default: return HDNavBarCell.Primary;
            }
        }

        private HDNavSepPos GetHDNavSepPos(int separator)
        {
            switch (separator)
            {
                case 0: return HDNavSepPos.Automatic;
                case 1: return HDNavSepPos.Before;
                case 2: return HDNavSepPos.Both;
                case 3: return HDNavSepPos.None;
                default: return HDNavSepPos.Automatic;
            }
        }

        /// <summary>
        /// Registers the definition in CustomNavigationbar, which is applied to the dialog after
        /// enumeration ends, and returns the definition's ID to script.
        /// </summary>
        private string DefineCustomNavigationbarButton(int buttonType, bool hasEnabledState, string buttonText, string tooltip, string imageName, int navGroup, int buttonIndex, int separator, string buttonName)
        {
            CustomNavigationbarButtonDef def = new CustomNavigationbarButtonDef(
                GetHDNavBtnType(buttonType),
                hasEnabledState,
                buttonText,
                tooltip,
                imageName,
                GetHDNavBarCell(navGroup),
                buttonIndex,
                GetHDNavSepPos(separator),
                buttonName);
            CustomNavigationbar.AddButtonDefinition(def);

            return def.ID;
        }
        #endregion

        #region Button processing
        /// <summary>
        /// HDAPI is looked up again on every click. The GUID ID tells the script which custom
        /// button was clicked.
        /// </summary>
        private void CustomToolbarClicked(string id)
        {
            // Invoke Javascript to deal with this event
            ScriptObject objHDAPI = HtmlPage.Window.Eval("HDAPI") as ScriptObject;
            objHDAPI.Invoke("_clickCustTBBtn", id);
        }

        /// <summary>
        /// Hands the callback to script, which reports the active state by invoking it.
        /// </summary>
        private void CustomToolbarActive(string id, ButtonIsActiveDel isActiveDel)
        {
            // Invoke Javascript to deal with this event
            ScriptObject objHDAPI = HtmlPage.Window.Eval("HDAPI") as ScriptObject;
            objHDAPI.Invoke("_custTBBtnIsActive", id, isActiveDel);
        }

        private void DocumentPreviewClicked(string id)
        {
            // Invoke Javascript to deal with this event
            ScriptObject objHDAPI = HtmlPage.Window.Eval("HDAPI") as ScriptObject;
            objHDAPI.Invoke("DocumentPreview");
        }

        /// <summary>
        /// The summary text comes from the application object and is shown by script, titled with
        /// the tb_as resource string.
        /// </summary>
        private void AnswerSummaryClicked(string id)
        {
            // Get summary
            string summary = ((App)Application.Current).GetAnswerSummary();

            // Invoke Javascript to deal with this event
            ScriptObject objHDAPI = HtmlPage.Window.Eval("HDAPI") as ScriptObject;
            objHDAPI.Invoke("_ShowModalResponse", summary, _interview.GetResourceString("tb_as"), true);
        }

        private void SaveAnswersClicked(string id)
        {
            // Invoke Javascript to deal with this event
            ScriptObject objHDAPI = HtmlPage.Window.Eval("HDAPI") as ScriptObject;
            objHDAPI.Invoke("_SaveAnswers");
        }

        /// <summary>
        /// Goes through the OutlineVisibility setter, so the column width, splitter, dropdown and
        /// close image all follow.
        /// </summary>
        private void OutlineClicked(string id)
        {
            this.OutlineVisibility = (this.OutlineVisibility == Visibility.Visible) ? Visibility.Collapsed : Visibility.Visible;
        }

        private void OutlineActive(string id, ButtonIsActiveDel isActiveDel)
        {
            // It's up to us to tell the invoker if we're active, so this toggle button isn't visually out of sync if the user clicks on the dialog
            // to open or close the outline or he closes it using the 'x' on the outline.
            isActiveDel(_outlineVisibility == Visibility.Visible);
        }

        /// <summary>
        /// _outlinePopup is non-null here, because this handler is attached only to a dropdown
        /// button and the popup is created whenever one exists. Toggling IsOpen fires Opened or
        /// Closed, which move the outline.
        /// </summary>
        private void OutlineDropdownClicked(string id)
        {
            _outlinePopup.IsOpen = !_outlinePopup.IsOpen;
        }

        private void OutlineDropdownActive(string id, ButtonIsActiveDel isActiveDel)
        {
            isActiveDel(_outlinePopup != null && _outlinePopup.IsOpen);
        }

        /// <summary>
        /// Any PageMode other than WindowsWizard switches to WindowsWizard.
        /// </summary>
        private void PageModeClicked(string id)
        {
            this._dialogControl.PageMode = (this._dialogControl.PageMode == PageMode.WindowsWizard) ? PageMode.SinglePage : PageMode.WindowsWizard;
        }

        private void PageModeActive(string id, ButtonIsActiveDel isActiveDel)
        {
            isActiveDel(this._dialogControl.PageMode == PageMode.SinglePage);
        }

        private void ResourceClicked(string id)
        {
            this._dialogControl.ResourcePaneVisibility = (this._dialogControl.ResourcePaneVisibility == Visibility.Visible) ? Visibility.Collapsed : Visibility.Visible;
        }

        private void ResourceActive(string id, ButtonIsActiveDel isActiveDel)
        {
            isActiveDel(this._dialogControl.ResourcePaneVisibility == Visibility.Visible);
        }

        private void HelpClicked(string id)
        {
            // Invoke Javascript to deal with this event
            ScriptObject objHDAPI = HtmlPage.Window.Eval("HDAPI") as ScriptObject;
            objHDAPI.Invoke("_showInterviewHelp");
        }
        #endregion

        #region Button API
        /// <summary>
        /// Searches for a ToolbarButton with the mapped ID; the outline toggle also updates the
        /// dropdown and close image. A Border with no Tag whose Image has that Name is a plain
        /// image: hiding it moves the ui_logo tooltip onto TemplateTitle, and showing it clears
        /// that tooltip. When nothing matches, the request is parked. For example, hiding
        /// HDSaveAnswers before initialisation stores btnsv, and AddToolbarButton then adds that
        /// button collapsed.
        /// </summary>
        public void SetToolbarButtonVisible(string btnID, bool visible)
        {
            string internalName = this.GetToolbarButtonInternalName(btnID);
            if (string.IsNullOrEmpty(internalName))
                return;

            foreach (UIElement element in this.Toolbar.Children)
            {
                FrameworkElement frameworkElement = element as FrameworkElement;
                if (frameworkElement != null && frameworkElement.Tag != null)
                {
                    ToolbarButton tbb = frameworkElement.Tag as ToolbarButton;
                    if (tbb != null && tbb.ID == internalName)
                    {
                        frameworkElement.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;

                        if (internalName == s_outlineButton)
                        {
                            // As a special case, we need to make sure the outline dropdown button is visible
                            // or not visible according as the outline toggle button is normally hidden or
                            // the outline visibility is toggled.
                            UpdateOutlineDropdownButtonVisibility();
                            UpdateOutlineCloseButtonVisibility();
                        }

                        return;
                    }
                }
                else if (frameworkElement is Border)
                {
                    Image image = (frameworkElement as Border).Child as Image;
                    if (image != null)
                    {
                        if (image.Name == internalName)
                        {
                            image.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;

                            if (visible)
                            {
                                TemplateTitle.ClearValue(ToolTipService.ToolTipProperty);
                            }
                            else
                            {
                                ToolTipService.SetToolTip(TemplateTitle, this._interview.GetResourceString("ui_logo"));
                            }

                            return;
                        }
                    }
                }
            }

            // If we did not find this button in the toolbar, the caller might have set its visibility before the toolbar
            // loads the button, so remember to hide this button later when we have added it.
            if (!visible)
            {
                _hiddenToolbarButtons = _hiddenToolbarButtons ?? new HashSet<string>();
                _hiddenToolbarButtons.Add(internalName);
            }
            else if (_hiddenToolbarButtons != null && _hiddenToolbarButtons.Contains(internalName))
            {
                _hiddenToolbarButtons.Remove(internalName);
            }
        }

        /// <summary>
        /// Returns false while buttons may not be invoked or a popup interview is on the stack.
        /// Otherwise it returns true only for a visible button with that ID. Border images without
        /// a Tag are not considered.
        /// </summary>
        public bool IsToolbarButtonEnabled(string btnID)
        {
            if (DialogControl.MayInvokeButton() && !InterviewStack.InPopupInterview)
            {
                string id = GetToolbarButtonInternalName(btnID);

                if (!string.IsNullOrEmpty(id))
                {
                    foreach (UIElement childElement in this.Toolbar.Children)
                    {
                        FrameworkElement frameworkElement = childElement as FrameworkElement;
                        if (frameworkElement != null && frameworkElement.Tag != null && frameworkElement.Visibility == Visibility.Visible)
                        {
                            ToolbarButton tbb = frameworkElement.Tag as ToolbarButton;
                            if (tbb != null && tbb.ID == id)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Uses the same gates as IsToolbarButtonEnabled, but does not check visibility. OnClick
        /// checks MayInvokeButton again before clicking.
        /// </summary>
        public void InvokeToolbarButton(string btnID)
        {
            if (DialogControl.MayInvokeButton() && !InterviewStack.InPopupInterview)
            {
                string id = this.GetToolbarButtonInternalName(btnID);
                if (!string.IsNullOrEmpty(id))
                {
                    foreach (UIElement element in this.Toolbar.Children)
                    {
                        FrameworkElement frameworkElement = element as FrameworkElement;
                        if (frameworkElement != null && frameworkElement.Tag != null)
                        {
                            ToolbarButton tbb = frameworkElement.Tag as ToolbarButton;
                            if (tbb != null && tbb.ID == id)
                            {
                                tbb.OnClick();
                                return;
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Outline
        /// <summary>
        /// The root is passed only when an update flag in the mask is set. The selected ID is
        /// passed only when the current node changed and exists; otherwise it is -1. For example,
        /// flags outside the mask with a changed node call Update(null, id).
        /// </summary>
        void _interview_RefreshOutline(object sender, RefreshInterviewEventArgs e)
        {
            RootNode root = ((int)e.UpdateFlags & OutlineRefreshFlags) != 0 ? _interview.Root : null;
            int selectedNodeID = e.CurrentNodeChanged && _interview.CurrentOutlineNode != null ? _interview.CurrentOutlineNode.ID : -1;
            _outlineControl.Update(root, selectedNodeID);
        }

        /// <summary>
        /// If the popup is open, closing it is queued on the dispatcher, so IsOpen is still true
        /// when GotoDialog is called and its third argument reflects the popup. IgnoreNextFocus
        /// runs just before the queued close. A refused move shows the returned message.
        /// </summary>
        private void _outlineControl_NodeSelected(object sender, NodeEventArgs e)
        {
            InterviewNode node = _interview.FindDialogByID(e.NodeID, false);
            if (node != null)
            {
                if (_outlinePopup != null && _outlinePopup.IsOpen)
                {
                    this.Dispatcher.BeginInvoke(() =>
                    {
                        _interview.IgnoreNextFocus();
                        _outlinePopup.IsOpen = false;
                    });
                }

                _interview.GotoDialog(node, string.Empty, _outlinePopup != null && _outlinePopup.IsOpen, true, (bool proceed, string message) =>
                {
                    if (!proceed)
                    {
                        Engine.Engine.Alert(message);
                    }
                });
            }
        }

        /// <summary>
        /// Only unshifted Tab is handled here; Shift+Tab keeps the default order.
        /// </summary>
        private void _outlineControl_KeyDown(object sender, KeyEventArgs e)
        {
            // Tab forward from the outline to the splitter
            if (e.Key == Key.Tab && (Keyboard.Modifiers & ModifierKeys.Shift) != ModifierKeys.Shift)
            {
                OutlineDialogSplitter.Focus();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Acts only when both outline buttons exist. The dropdown is hidden while the outline is
        /// docked and visible, or when the toggle itself is hidden. The toggle then gets a right
        /// margin of 5, which drops to 0 when the dropdown shows beside it.
        /// </summary>
        private void UpdateOutlineDropdownButtonVisibility()
        {
            bool outlineToggleButtonPresent = _outlineImageIndex >= 0 && _dropdownImageIndex >= 0;
            if (outlineToggleButtonPresent)
            {
                bool outlineButtonHidden = _outlineImageIndex >= 0 && this.Toolbar.Children[_outlineImageIndex].Visibility == Visibility.Collapsed;
                bool hideDropdown = _outlineVisibility == Visibility.Visible || outlineButtonHidden;

                this.Toolbar.Children[_dropdownImageIndex].Visibility = hideDropdown ? Visibility.Collapsed : Visibility.Visible;
                (this.Toolbar.Children[_outlineImageIndex] as FrameworkElement).Margin = hideDropdown ? new Thickness(0, 0, 5, 0) : new Thickness(0, 0, 0, 0);
            }
        }

        /// <summary>
        /// The close image shows only when the toggle is not hidden, the toolbar is visible and the
        /// toggle preference is on. The toggle is redrawn so its active image follows the new
        /// outline state.
        /// </summary>
        public void UpdateOutlineCloseButtonVisibility()
        {
            bool outlineButtonHidden = _outlineImageIndex >= 0 && this.Toolbar.Children[_outlineImageIndex].Visibility == Visibility.Collapsed;
            bool toolbarHidden = this.Toolbar.Visibility == Visibility.Collapsed;
            bool showClose = !outlineButtonHidden && !toolbarHidden;

            if (_outlineControl != null)
            {
                _outlineControl.CloseImage.Visibility = showClose && _interview.PreferenceCache.OutlineVisibleMod ? Visibility.Visible : Visibility.Collapsed;
            }

            if (_outlineImageIndex >= 0)
            {
                FrameworkElement outlineButton = this.Toolbar.Children[_outlineImageIndex] as FrameworkElement;
                UpdateToolbarButtonAsync(outlineButton, null);
            }
        }

        /// <summary>
        /// Showing uses a remembered width capped at the host width minus 10, or a third of the
        /// host width when none is remembered. For example, a host 900 wide gives 890 for a
        /// remembered width of 1000, or 297 for NaN. Hiding records the current width, or NaN when
        /// it is 0, then collapses the column and the splitter.
        /// </summary>
        private Visibility OutlineVisibility
        {
            get { return _outlineVisibility; }
            set
            {
                if (value != _outlineVisibility)
                {
                    if (value == Visibility.Visible)
                    {
                        if (double.IsNaN(_outlineWidth))
                        {
                            _outlineWidth = Application.Current.Host.Content.ActualWidth * 0.33;
                        }
                        else
                        {
                            _outlineWidth = Math.Min(_outlineWidth, Application.Current.Host.Content.ActualWidth - 10);
                        }

                        this.Interview.ColumnDefinitions[0].Width = new GridLength(_outlineWidth);
                        OutlineDialogSplitter.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        // Remember the width so the outline can be restored at the same size
                        _outlineWidth = this.Interview.ColumnDefinitions[0].ActualWidth > 0 ? this.Interview.ColumnDefinitions[0].ActualWidth : double.NaN;
                        this.Interview.ColumnDefinitions[0].Width = new GridLength(0);
                        OutlineDialogSplitter.Visibility = Visibility.Collapsed;
                    }

                    _outlineVisibility = value;
                }

                // Runs even when the value is unchanged, so assigning the current value still
                // resynchronises the buttons.
                UpdateOutlineDropdownButtonVisibility();
                UpdateOutlineCloseButtonVisibility();
            }
        }

        private void CloseImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.OutlineVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Anchors the popup at the dropdown button's bottom-right corner in root coordinates. The
        /// size is the caption plus its margins plus the tree extent plus 10, and the width is the
        /// larger of tree extent + 10 and caption + 10. A width wider than anchor.X is clamped to
        /// anchor.X, and 19 is added to the height. For example, anchor (600, 30) with extent width
        /// 700 gives width 600 and left 0.
        /// </summary>
        private void UpdateOutlinePopupLayout()
        {
            // Anchor the popup at the bottom right corner of the dropdown button
            Border dropdownButton = this.Toolbar.Children[_dropdownImageIndex] as Border;
            GeneralTransform transform = dropdownButton.TransformToVisual(Application.Current.RootVisual);
            Point anchor = transform.Transform(new Point(dropdownButton.ActualWidth, dropdownButton.ActualHeight));

            OutlinePopupControl popupContainer = _outlinePopup.Child as OutlinePopupControl;
            // The container fills the host, so the border can be positioned anywhere with Canvas
            // coordinates.
            popupContainer.Height = Application.Current.Host.Content.ActualHeight;
            popupContainer.Width = Application.Current.Host.Content.ActualWidth;

            // Reads the ScrollViewer out of the tree's visual root to get its extent sizes. This
            // depends on the tree's first visual child being a ContentControl that wraps a
            // ScrollViewer.
            ScrollViewer scrollViewer = (_outlineControl.Tree.VisualRoot.Children[0] as ContentControl).Content as ScrollViewer;

            double height = _outlineControl.CaptionText.ActualHeight + _outlineControl.CaptionText.Margin.Top + _outlineControl.CaptionText.Margin.Bottom + scrollViewer.ExtentHeight + 10;
            double width = Math.Max(scrollViewer.ExtentWidth + 10, _outlineControl.CaptionWidth + 10);
            if (width > anchor.X)
            {
                // Not enough room to the left of the anchor; leave room for the horizontal scroll bar
                width = anchor.X;
                height += 19;
            }

            // Height is capped at two thirds of the host. For example, caption 20 with margins 4
            // and 4 and extent 300 gives 338, which a host 400 high caps at 268.
            _outlineControl.Height = Math.Min(height, Application.Current.Host.Content.ActualHeight * 0.67);
            _outlineControl.Width = width;

            popupContainer.OutlineBorder.SetValue(Canvas.TopProperty, anchor.Y);
            popupContainer.OutlineBorder.SetValue(Canvas.LeftProperty, anchor.X - _outlineControl.Width);
        }

        /// <summary>
        /// An element can have only one parent, so the outline is removed from the grid before it
        /// becomes the popup's child. The close image is hidden while in the popup, and node
        /// expansion re-lays out the popup.
        /// </summary>
        private void _outlinePopup_Opened(object sender, EventArgs e)
        {
            // Move the outline from the interview grid into the popup
            this.Interview.Children.Remove(_outlineControl);

            OutlinePopupControl popupContainer = _outlinePopup.Child as OutlinePopupControl;
            popupContainer.OutlineBorder.Child = _outlineControl;
            _outlineControl.CloseImage.Visibility = Visibility.Collapsed;

            UpdateOutlinePopupLayout();
            _outlineControl.NodeExpanded += _outlineControl_NodeExpanded;
        }

        /// <summary>
        /// Queued so the layout runs after the expansion has been processed. It is skipped if the
        /// popup closed in the meantime.
        /// </summary>
        private void _outlineControl_NodeExpanded(object sender, EventArgs e)
        {
            this.Dispatcher.BeginInvoke(() =>
            {
                if (_outlinePopup.IsOpen)
                {
                    UpdateOutlinePopupLayout();
                }
            });
        }

        /// <summary>
        /// Reverses the Opened handler: it unsubscribes, detaches the outline from the popup,
        /// resets its size to NaN so the grid sizes it again, shows the close image and puts the
        /// outline back in the grid.
        /// </summary>
        private void _outlinePopup_Closed(object sender, EventArgs e)
        {
            OutlinePopupControl popupContainer = _outlinePopup.Child as OutlinePopupControl;
            _outlineControl.NodeExpanded -= _outlineControl_NodeExpanded;

            // Move the outline back from the popup into the interview grid
            popupContainer.OutlineBorder.Child = null;
            _outlineControl.Height = double.NaN;
            _outlineControl.Width = double.NaN;
            _outlineControl.CloseImage.Visibility = Visibility.Visible;
            this.Interview.Children.Add(_outlineControl);
        }

        /// <summary>
        /// Re-anchors the open popup when the control resizes; a closed popup is laid out again
        /// when it opens.
        /// </summary>
        private void InterviewControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (_outlinePopup != null && _outlinePopup.IsOpen)
            {
                UpdateOutlinePopupLayout();
            }
        }

        /// <summary>
        /// Only Shift+Tab is handled, and only once the outline exists.
        /// </summary>
        private void OutlineDialogSplitter_KeyDown(object sender, KeyEventArgs e)
        {
            // Tab backward from the splitter to the outline
            if (_outlineControl != null && e.Key == Key.Tab && (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
            {
                _outlineControl.Focus();
                e.Handled = true;
            }
        }
        #endregion
    }
}
