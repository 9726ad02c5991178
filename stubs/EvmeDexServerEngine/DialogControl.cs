// Stand-in for the dialog library (EvmeDex.Server.Dialog), which is not here: a plain WPF dialog control
// that shows the current page's items as editors writing to the engine's answers, with a navigation bar
// (previous, next, finish and the page's custom buttons), a progress bar and a resource pane; the page's
// sprite images; and popup interviews opened from a dialog's Include items. Only what the client calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using EvmeDex.Server.Dialog.DotCodeParserUtil;
using EvmeDex.Server.Engine;

namespace EvmeDex.Server.Dialog
{
    public delegate void ButtonClickedDel(string id);
    public delegate void ButtonIsActiveDel(bool isActive);
    public delegate void ButtonActiveDel(string id, ButtonIsActiveDel isActiveDel);
    public delegate bool ButtonIsActiveTransformDel(bool isActive);
    public delegate bool ButtonClickEnabledDel();

    public enum ImageState { Normal, Enabled, Disabled }
    public enum FocusDirection { Forward, Backward }
    public enum NavigateOperation { Prev, Next, PrevPage, NextPage, Restart, Generate }
    public enum PageMode { WindowsWizard, SinglePage }
    public enum HDNavBtnType { Prev, Next, Action, Dialog }
    public enum HDNavBarCell { Primary, Secondary, External }
    public enum HDNavSepPos { Automatic, Before, Both, None }

    public class FocusLeavingEventArgs : EventArgs
    {
        public FocusLeavingEventArgs(FocusDirection focusDirection) { FocusDirection = focusDirection; }
        public FocusDirection FocusDirection { get; private set; }
    }

    /// <summary>A navigation bar button that page script defined.</summary>
    public class CustomNavigationbarButtonDef
    {
        public CustomNavigationbarButtonDef(HDNavBtnType type, bool hasEnabledState, string text, string tooltip, string imageName, HDNavBarCell cell, int buttonIndex, HDNavSepPos separator, string name)
        {
            ID = Guid.NewGuid().ToString();
            Type = type;
            Text = text;
            Tooltip = tooltip;
            ImageName = imageName;
            Cell = cell;
            ButtonIndex = buttonIndex;
            Separator = separator;
            Name = name;
        }
        public string ID { get; private set; }
        internal HDNavBtnType Type { get; private set; }
        internal string Text { get; private set; }
        internal string Tooltip { get; private set; }
        internal string ImageName { get; private set; }
        internal HDNavBarCell Cell { get; private set; }
        internal int ButtonIndex { get; private set; }
        internal HDNavSepPos Separator { get; private set; }
        /// <summary>For a Dialog button, the dialog it goes to.</summary>
        internal string Name { get; private set; }
    }

    public static class CustomNavigationbar
    {
        private static readonly List<CustomNavigationbarButtonDef> s_definitions = new List<CustomNavigationbarButtonDef>();

        public static List<CustomNavigationbarButtonDef> ButtonDefinitions { get { return s_definitions; } }

        public static void AddButtonDefinition(CustomNavigationbarButtonDef definition)
        {
            s_definitions.Add(definition);
        }
    }

    /// <summary>The navigation bar settings page script made, kept for every dialog control to come.</summary>
    public static class NavigationUIState
    {
        private static readonly Dictionary<string, string> s_builtInNames = new Dictionary<string, string>
        {
            { "HDPrevious", "prev" }, { "HDNext", "next" }, { "HDFinish", "finish" },
        };
        internal static readonly Dictionary<string, string> Images = new Dictionary<string, string>();
        internal static readonly HashSet<string> Hidden = new HashSet<string>();

        static NavigationUIState()
        {
            NavigationbarVisible = true;
        }

        public static bool NavigationbarVisible { get; set; }

        public static string GetBuiltInButtonInternalName(string btnID)
        {
            string name;
            return btnID != null && s_builtInNames.TryGetValue(btnID, out name) ? name : null;
        }

        public static void SetBuiltInButtonImage(string name, string imageName)
        {
            Images[name] = imageName;
        }

        public static void SetBuiltInButtonVisible(string name, bool visible)
        {
            if (visible) Hidden.Remove(name);
            else Hidden.Add(name);
        }
    }

    /// <summary>One sprite of the page's image definitions: a part of an image file, by name.</summary>
    public class ImageDefinition
    {
        public string Name { get; set; }
        /// <summary>The image file, relative to the style sheet.</summary>
        public string Url { get; set; }
        public int Left { get; set; }
        public int Top { get; set; }
        /// <summary>0 takes the whole image.</summary>
        public int Width { get; set; }
        public int Height { get; set; }
    }

    public static class SpriteCache
    {
        private static readonly Dictionary<string, BitmapSource> s_images = new Dictionary<string, BitmapSource>();

        /// <summary>Loads the page's sprites, relative to the user style sheet (else the system one), then calls back.</summary>
        public static void Initialize(string userCss, string systemCss, ImageDefinition[] imageDefinitions, Action initialized)
        {
            string css = !string.IsNullOrEmpty(userCss) ? userCss : systemCss;
            Uri baseUri = HtmlFormatter.MakeAbsoluteUrl(string.IsNullOrEmpty(css) ? "./" : css, false);
            foreach (ImageDefinition d in imageDefinitions ?? new ImageDefinition[0])
            {
                BitmapSource image = new BitmapImage(new Uri(baseUri, d.Url));
                s_images[d.Name] = d.Width > 0 ? new CroppedBitmap(image, new Int32Rect(d.Left, d.Top, d.Width, d.Height)) : image;
            }
            initialized();
        }

        public static ImageSource GetImage(string name, ImageState state)
        {
            BitmapSource image;
            if (name == null || !s_images.TryGetValue(name, out image)) return null;
            return state == ImageState.Disabled ? new FormatConvertedBitmap(image, PixelFormats.Gray8, null, 0) : image;
        }
    }

    /// <summary>A popup interview: one dialog of the definition in its own window, over the interview it came from.</summary>
    internal class PopupInterview : IInterview
    {
        private readonly Engine.Interview _interview;
        private readonly Window _window;

        internal PopupInterview(Engine.Engine engine, DialogDefinition dialog)
        {
            Engine.Interview previous = engine.CurrentInterview;
            _interview = new Engine.Interview(engine, new XElement("interview", dialog.Element), previous.Template, true);
            DialogControl = new DialogControl(_interview);
            _window = new Window() { Title = DialogControl.Plain(InterviewNode.FixAmpersands(dialog.Caption, false)), Content = DialogControl, Width = 500, Height = 400 };
            _interview.Closing += (s, e) => _window.Close();
            _window.Closed += (s, e) =>
            {
                engine.CurrentInterview = previous;
                InterviewStack.PopInterview();
                previous.Refresh(false);
            };
            engine.CurrentInterview = _interview;
            InterviewStack.PushInterview(this);
            _window.Show();
        }

        public DialogControl DialogControl { get; private set; }

        public void CloseInterview()
        {
            _interview.Close();
        }
    }

    public class DialogControl : UserControl
    {
        public delegate void NavigationCallback(bool success, string message);
        public delegate void NavigationDelegate(string source, NavigationCallback callback);

        private readonly Engine.Interview _interview;
        private readonly StackPanel _page = new StackPanel() { Margin = new Thickness(8) };
        private readonly StackPanel _primary = new StackPanel() { Orientation = Orientation.Horizontal };
        private readonly StackPanel _secondary = new StackPanel() { Orientation = Orientation.Horizontal };
        private readonly ProgressBar _progress = new ProgressBar() { Width = 100, Margin = new Thickness(4) };
        private readonly TextBlock _resource = new TextBlock() { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(8) };
        private readonly Border _resourcePane;
        private readonly DockPanel _navigationbar = new DockPanel() { LastChildFill = false };
        private readonly Dictionary<string, Button> _buttons = new Dictionary<string, Button>();
        private readonly List<Control> _editors = new List<Control>();
        private Action _commitEdit;
        private bool _saving;
        private bool _started;
        private bool _focusSet;
        private PageMode _pageMode = PageMode.WindowsWizard;

        public DialogControl(Engine.Interview interview)
        {
            _interview = interview;
            Engine.Engine engine = interview.Engine;

            AddNavigationButton("prev", _primary, (s, cb) => interview.GotoPrev(s, cb));
            AddNavigationButton("next", _primary, (s, cb) => interview.GotoNext(s, cb));
            AddNavigationButton("finish", _secondary, (s, cb) => interview.Finish(s, cb));
            DockPanel.SetDock(_secondary, Dock.Right);
            _navigationbar.Children.Add(_primary);
            _navigationbar.Children.Add(_secondary);
            _navigationbar.Children.Add(_progress);
            _navigationbar.Visibility = NavigationUIState.NavigationbarVisible ? Visibility.Visible : Visibility.Collapsed;
            ProgressBarEnabled = engine.ProgressBarEnabled;

            _resourcePane = new Border() { Child = _resource, BorderBrush = Brushes.Gray, BorderThickness = new Thickness(0, 1, 0, 0), Visibility = Visibility.Collapsed };
            if (engine.ResourcePaneInitialHeight > 0) _resourcePane.Height = engine.ResourcePaneInitialHeight;

            // Tab goes through the rows in the order they are added (the page, the resource pane, the navigation bar);
            // the page's scroll viewer is no stop of its own.
            Grid root = new Grid();
            root.RowDefinitions.Add(new RowDefinition());
            root.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            root.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            Grid.SetRow(_resourcePane, 1);
            Grid.SetRow(_navigationbar, 2);
            root.Children.Add(new ScrollViewer() { Content = _page, VerticalScrollBarVisibility = ScrollBarVisibility.Auto, Focusable = false });
            root.Children.Add(_resourcePane);
            root.Children.Add(_navigationbar);
            Content = root;

            interview.RefreshDialogContent += (s, e) =>
            {
                if (_saving && !e.CurrentNodeChanged) UpdateNavigationbar();
                else Render();
            };
            engine.AnswerSync += (s, e) => { if (_commitEdit != null) _commitEdit(); };
            PreviewKeyDown += DialogControl_PreviewKeyDown;
            Loaded += (s, e) =>
            {
                // The interview starts once its dialog is on screen, after the client has subscribed to it.
                if (_started) return;
                _started = true;
                if (interview.IsPopup) interview.Start();
                else engine.Start();
            };
        }

        public event EventHandler<FocusLeavingEventArgs> FocusLeaving;

        public FrameworkElement Navigationbar { get { return _navigationbar; } }

        public bool ProgressBarEnabled
        {
            get { return _progress.Visibility == Visibility.Visible; }
            set { _progress.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public Visibility ResourcePaneVisibility
        {
            get { return _resourcePane.Visibility; }
            set { _resourcePane.Visibility = value; }
        }

        /// <summary>WindowsWizard shows the current page, SinglePage every page at once.</summary>
        public PageMode PageMode
        {
            get { return _pageMode; }
            set { _pageMode = value; Render(); }
        }

        /// <summary>Buttons may be used unless a navigation waits for the page's answer.</summary>
        public static bool MayInvokeButton()
        {
            return !Engine.Interview.AnyNavigationPending;
        }

        #region Navigation bar

        private Button AddNavigationButton(string id, Panel panel, NavigationDelegate navigate)
        {
            Button button = new Button() { Margin = new Thickness(4), Padding = new Thickness(6, 2, 6, 2), Tag = id };
            string image;
            if (NavigationUIState.Images.TryGetValue(id, out image)) SetButtonImage(button, image);
            else button.Content = Locale.GetStr("nb_" + id) ?? id;
            if (NavigationUIState.Hidden.Contains(id)) button.Visibility = Visibility.Collapsed;
            button.Click += (s, e) => { if (MayInvokeButton()) navigate(id, ShowRefusal); };
            _buttons[id] = button;
            if (panel != null) panel.Children.Add(button);
            return button;
        }

        private static void ShowRefusal(bool success, string message)
        {
            if (!success && !string.IsNullOrEmpty(message)) Engine.Engine.Alert(message);
        }

        private static void SetButtonImage(Button button, string imageName)
        {
            button.Content = new Image() { Source = SpriteCache.GetImage(imageName, ImageState.Normal), Stretch = Stretch.None };
        }

        private Button FindButton(string btnID)
        {
            Button button;
            return _buttons.TryGetValue(NavigationUIState.GetBuiltInButtonInternalName(btnID) ?? btnID ?? string.Empty, out button) ? button : null;
        }

        public void ApplyCustomNavigationbarButtonDefinitions(List<CustomNavigationbarButtonDef> definitions)
        {
            foreach (CustomNavigationbarButtonDef d in definitions.Where(x => x.Cell != HDNavBarCell.External))
            {
                Panel panel = d.Cell == HDNavBarCell.Primary ? _primary : _secondary;
                NavigationDelegate navigate;
                switch (d.Type)
                {
                    case HDNavBtnType.Prev: navigate = _interview.GotoPrev; break;
                    case HDNavBtnType.Next: navigate = _interview.GotoNext; break;
                    case HDNavBtnType.Dialog:
                        navigate = (s, cb) => _interview.GotoDialog(_interview.Root.Children.FirstOrDefault(n => n.Dialog.Name == d.Name), s, false, true, cb);
                        break;
                    default:
                        navigate = (s, cb) => ((ScriptObject)HtmlPage.Window.Eval("HDAPI")).Invoke("_clickCustNBBtn", d.ID);
                        break;
                }
                Button button = AddNavigationButton(d.ID, null, navigate);
                if (!string.IsNullOrEmpty(d.ImageName)) SetButtonImage(button, d.ImageName);
                else button.Content = d.Text;
                button.ToolTip = d.Tooltip;
                // Before and Both put a separator before the button, Both one after it too; Automatic and None put none.
                int index = d.ButtonIndex < 0 || d.ButtonIndex > panel.Children.Count ? panel.Children.Count : d.ButtonIndex;
                if (d.Separator == HDNavSepPos.Both) panel.Children.Insert(index, new Separator());
                panel.Children.Insert(index, button);
                if (d.Separator == HDNavSepPos.Before || d.Separator == HDNavSepPos.Both) panel.Children.Insert(index, new Separator());
            }
        }

        public void SetNavigationbarButtonImage(string btnID, string imageName)
        {
            Button button = FindButton(btnID);
            if (button != null) SetButtonImage(button, imageName);
        }

        public bool SetNavigationbarButtonVisible(string btnID, bool visible)
        {
            Button button = FindButton(btnID);
            if (button != null) button.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
            return button != null;
        }

        public bool IsNavigationbarButtonEnabled(string btnID)
        {
            Button button = FindButton(btnID);
            return button != null && button.IsEnabled && button.Visibility == Visibility.Visible && MayInvokeButton();
        }

        public bool InvokeNavigationbarButton(string btnID)
        {
            Button button = FindButton(btnID);
            if (button != null && button.IsEnabled) button.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            return button != null;
        }

        /// <summary>The keyboard's navigation; false when it could not be started.</summary>
        public bool DoNavigation(NavigateOperation operation)
        {
            if (!MayInvokeButton()) return false;
            switch (operation)
            {
                case NavigateOperation.Prev: _interview.GotoPrev(string.Empty, ShowRefusal); break;
                case NavigateOperation.Next: _interview.GotoNext(string.Empty, ShowRefusal); break;
                case NavigateOperation.PrevPage: _interview.GotoPage(-1, ShowRefusal); break;
                case NavigateOperation.NextPage: _interview.GotoPage(1, ShowRefusal); break;
                case NavigateOperation.Restart: _interview.GotoFirst(string.Empty, ShowRefusal); break;
                case NavigateOperation.Generate: _interview.Finish(string.Empty, ShowRefusal); break;
            }
            return true;
        }

        private void UpdateNavigationbar()
        {
            List<InterviewNode> pages = _interview.Pages.ToList();
            int at = pages.IndexOf(_interview.CurrentPage);
            _buttons["prev"].IsEnabled = at > 0;
            _buttons["next"].IsEnabled = at >= 0 && at < pages.Count - 1;
            _progress.Value = int.Parse(_interview.Progress());
        }

        #endregion

        #region Page

        private void Render()
        {
            _page.Children.Clear();
            _editors.Clear();
            _commitEdit = null;
            InterviewNode current = _interview.CurrentPage;
            if (current == null) return;
            if (!string.IsNullOrEmpty(_interview.Engine.InterviewImageUrl))
                _page.Children.Add(new Image() { Source = new BitmapImage(HtmlFormatter.MakeAbsoluteUrl(_interview.Engine.InterviewImageUrl, false)), Stretch = Stretch.None });
            foreach (InterviewNode page in _pageMode == PageMode.SinglePage ? _interview.Pages : new[] { current })
            {
                InterviewNodeOutlineFontFlags font;
                _page.Children.Add(new TextBlock() { Text = Plain(page.GetOutlineCaption(out font)), FontWeight = FontWeights.Bold, Margin = new Thickness(0, 8, 0, 4) });
                foreach (InterviewNode row in page.Type == InterviewNodeType.DynamicInstance ? new[] { page } : page.Children.ToArray())
                    foreach (DialogItemNode item in row.ItemNodes.Where(i => i.Visible))
                        AddItem(item);
            }
            _resource.Text = Plain(current.Dialog.Resource ?? string.Empty);
            UpdateNavigationbar();
            if (!_interview.TakeIgnoreNextFocus()) Dispatcher.BeginInvoke(new Action(SetFocusToFirstControl));
        }

        /// <summary>Text with its dot codes applied and its «Variable» references answered.</summary>
        internal static string Plain(string text)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            DotCodeParser.Parse(new StringParserSource(text), new StringFormatter(sb, TextWrapping.Wrap), true);
            return sb.ToString();
        }

        private void AddItem(DialogItemNode item)
        {
            Engine.Engine engine = _interview.Engine;
            Variable v = item.DialogItem as Variable;
            string prompt = Plain(item.Caption ?? string.Empty) + (v != null && v.Required && engine.RequiredAsterisk ? " *" : string.Empty);
            if (item.DialogItem.Type == DialogItemType.Include)
            {
                Button open = new Button() { Content = prompt, HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(0, 4, 0, 4) };
                DialogDefinition target = _interview.Root.Children.Select(n => n.Dialog).FirstOrDefault(d => d.Name == item.DialogItem.Target);
                open.Click += (s, e) => { if (target != null) new PopupInterview(engine, target); };
                _page.Children.Add(open);
                _editors.Add(open);
                return;
            }
            _page.Children.Add(new TextBlock() { Text = prompt, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 4, 0, 2) });
            if (v == null) return;

            int[] indices = item.Owner.Indices;
            Answer answer = engine.GetAnswer(v.Name, v.ValueType);
            bool answered = answer != null && answer.GetAnswered(indices);
            Action<Value> save = value =>
            {
                if (value == null) engine.ClearAnswer(v.Name, v.ValueType, indices);
                else engine.LoadAnswerValue(v.Name, value, true, answer == null || answer.UserExtendible, answer == null || answer.UserModifiable, indices);
            };
            Control editor;
            switch (v.ValueType)
            {
                case Engine.ValueType.TrueFalse:
                    CheckBox check = new CheckBox() { IsChecked = answered ? engine.GetAnswerValue<TrueFalseValue>(v.Name, v.ValueType, indices).Value : (bool?)null };
                    check.Click += (s, e) => save(new TrueFalseValue(check.IsChecked == true));
                    editor = check;
                    break;
                case Engine.ValueType.MultipleChoice:
                    ComboBox combo = new ComboBox() { ItemsSource = v.Options, DisplayMemberPath = "Prompt", SelectedValuePath = "Name" };
                    combo.SelectedValue = answered ? engine.GetAnswerValue<MultipleChoiceValue>(v.Name, v.ValueType, indices).Value : null;
                    combo.SelectionChanged += (s, e) => save(combo.SelectedValue != null ? new MultipleChoiceValue((string)combo.SelectedValue) : null);
                    editor = combo;
                    break;
                default:
                    TextBox box = new TextBox() { Text = answered ? TextOf(engine, v, indices) : string.Empty };
                    string committed = box.Text;
                    // Saves the box's text once it differs from what it last saved (an answer sync and the
                    // focus leaving may both ask for it).
                    Action commit = () =>
                    {
                        if (box.Text == committed) return;
                        string t = box.Text.Trim();
                        double n;
                        DateTime d;
                        Value value = null;
                        if (t.Length == 0) value = null;
                        else if (v.ValueType == Engine.ValueType.Number) { if (!double.TryParse(t, out n)) return; value = new NumberValue(n); }
                        else if (v.ValueType == Engine.ValueType.Date) { if (!DateTime.TryParse(t, out d)) return; value = new DateValue(d); }
                        else value = new TextValue(box.Text);
                        _saving = true;
                        save(value);
                        _saving = false;
                        committed = box.Text;
                    };
                    box.GotFocus += (s, e) => _commitEdit = commit;
                    box.LostFocus += (s, e) => commit();
                    editor = box;
                    break;
            }
            editor.IsEnabled = answer == null || answer.UserModifiable;
            editor.HorizontalAlignment = HorizontalAlignment.Left;
            editor.MinWidth = 200;
            _page.Children.Add(editor);
            _editors.Add(editor);
        }

        private static string TextOf(Engine.Engine engine, Variable v, int[] indices)
        {
            switch (v.ValueType)
            {
                case Engine.ValueType.Number: return engine.GetAnswerValue<NumberValue>(v.Name, v.ValueType, indices).Value.ToString("F" + ((NumberVariable)v).DecimalPlaces);
                case Engine.ValueType.Date: return engine.GetAnswerValue<DateValue>(v.Name, v.ValueType, indices).Value.ToShortDateString();
                default: return engine.GetAnswerValue<TextValue>(v.Name, v.ValueType, indices).Value;
            }
        }

        #endregion

        #region Focus

        private List<Control> Focusables
        {
            get { return _editors.Concat(_primary.Children.OfType<Button>()).Concat(_secondary.Children.OfType<Button>()).Where(c => c.IsVisible && c.IsEnabled).ToList(); }
        }

        public void SetFocusToFirstControl()
        {
            Control c = Focusables.FirstOrDefault();
            if (c != null) _focusSet = c.Focus();
        }

        public void SetFocusToLastControl()
        {
            Control c = Focusables.LastOrDefault();
            if (c != null) _focusSet = c.Focus();
        }

        /// <summary>
        /// Tab past the last control, or Shift+Tab before the first, hands the focus to the client; the key goes on
        /// when the client did not set the focus. The page's controls and its scroll viewer would keep
        /// PageUp/PageDown and Ctrl+Home/End for themselves: they go on to the client's navigation keys.
        /// </summary>
        private void DialogControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (_page.IsKeyboardFocusWithin && (e.Key == Key.PageUp || e.Key == Key.PageDown
                || ((e.Key == Key.Home || e.Key == Key.End) && (Keyboard.Modifiers & ModifierKeys.Control) != 0)))
            {
                e.Handled = true;
                RaiseEvent(new KeyEventArgs(e.KeyboardDevice, e.InputSource, e.Timestamp, e.Key) { RoutedEvent = Keyboard.KeyDownEvent });
                return;
            }
            if (e.Key != Key.Tab || FocusLeaving == null) return;
            FocusDirection direction = (Keyboard.Modifiers & ModifierKeys.Shift) != 0 ? FocusDirection.Backward : FocusDirection.Forward;
            List<Control> controls = Focusables;
            Control edge = direction == FocusDirection.Forward ? controls.LastOrDefault() : controls.FirstOrDefault();
            if (edge != null && edge.IsKeyboardFocusWithin)
            {
                _focusSet = false;
                FocusLeaving(this, new FocusLeavingEventArgs(direction));
                e.Handled = _focusSet || !edge.IsKeyboardFocusWithin;
            }
        }

        #endregion
    }
}
