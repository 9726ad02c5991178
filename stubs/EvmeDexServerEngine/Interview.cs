// Stand-in for the interview model of the engine library (EvmeDex.Server.Engine): the interview read from
// the definition file, its node tree (root, one RepeatNode per dialog, IterationNodes holding the dialog's
// items), linear navigation over the dialog pages with the page's pre-navigate and navigated events,
// progress, bookmarks, the outline children and their update flags, and the stack of open interviews.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Browser;
using System.Windows.Input;
using System.Xml.Linq;
using EvmeDex.Server.Dialog;

namespace EvmeDex.Server.Engine
{
    /// <summary>
    /// Builds a RootNode holding one RepeatNode per dialog element of the definition, each starting
    /// with iteration 0, and keeps this tree in line with the engine's answers. Refresh resizes
    /// each repeat's iterations to match the highest answered index. If the current page has gone,
    /// Refresh moves it to the first page, then recomputes every node's update flags by comparing
    /// the node with the snapshot taken at the previous refresh. Each move goes through Navigate,
    /// which commits the answer being edited, refuses while a navigation of the same interview is
    /// pending, and changes the page only if the pre-navigate callback is not cancelled. Refresh
    /// does nothing until Start has run.
    /// </summary>
    public enum InterviewNodeType { Root, Dialog, Repeat, DynamicInstance }

    /// <summary>What changed on a node since the last refresh; all outline flags lie in the client's 0x5E2800.</summary>
    [Flags]
    public enum InterviewNodeUpdateFlags
    {
        None = 0,
        OutlineCaption = 0x800,
        OutlineChildren = 0x2000,
        AnsweredStatus = 0x20000,
        AnsweredText = 0x40000,
        Enabled = 0x80000,
        AnyOutlineFlags = OutlineCaption | OutlineChildren | AnsweredStatus | AnsweredText | Enabled,
    }

    [Flags]
    public enum InterviewNodeOutlineFontFlags { None = 0, Bold = 1, Italic = 2, Underline = 4 }

    public enum AnsweredStatus { Unanswered, Partial, Answered }

    public enum DialogItemType { Text, Number, Date, TrueFalse, MultipleChoice, Label, LongLabel, Include, Image }

    public class RefreshInterviewEventArgs : EventArgs
    {
        public RefreshInterviewEventArgs(InterviewNodeUpdateFlags updateFlags, bool currentNodeChanged)
        {
            UpdateFlags = updateFlags;
            CurrentNodeChanged = currentNodeChanged;
        }
        public InterviewNodeUpdateFlags UpdateFlags { get; private set; }
        public bool CurrentNodeChanged { get; private set; }
    }

    public class InterviewOpenedEventArgs : EventArgs
    {
    }

    public class InterviewClosedEventArgs : EventArgs
    {
    }

    /// <summary>An interview on screen: the client's main InterviewControl, or a popup interview.</summary>
    public interface IInterview
    {
        DialogControl DialogControl { get; }
        void CloseInterview();
    }

    /// <summary>The interviews open on screen, the main one at the bottom and popup interviews above it.</summary>
    public static class InterviewStack
    {
        private static readonly List<IInterview> s_stack = new List<IInterview>();

        public static event EventHandler<InterviewOpenedEventArgs> PopupInterviewOpened;
        public static event EventHandler<InterviewClosedEventArgs> PopupInterviewClosed;

        public static int Depth { get { return s_stack.Count; } }
        public static IInterview CurrentInterview { get { return s_stack.LastOrDefault(); } }
        public static bool InPopupInterview { get { return Depth > 1; } }

        public static void PushInterview(IInterview interview)
        {
            s_stack.Add(interview);
            if (InPopupInterview && PopupInterviewOpened != null) PopupInterviewOpened(null, new InterviewOpenedEventArgs());
        }

        public static void PopInterview()
        {
            bool popup = InPopupInterview;
            s_stack.RemoveAt(s_stack.Count - 1);
            if (popup && PopupInterviewClosed != null) PopupInterviewClosed(null, new InterviewClosedEventArgs());
        }
    }

    #region Definition

    /// <summary>A dialog of the definition: a dialog element with its item elements.</summary>
    public class DialogDefinition
    {
        internal DialogDefinition(XElement d)
        {
            Element = d;
            Name = (string)d.Attribute("name");
            Caption = (string)d.Attribute("caption") ?? Name;
            Resource = (string)d.Attribute("resource");
            Repeat = (string)d.Attribute("repeat");
            EnabledBy = (string)d.Attribute("enabledBy");
            Popup = (bool?)d.Attribute("popup") ?? false;
            ShowInOutline = (bool?)d.Attribute("outline") ?? !Popup;
            InterviewNodeOutlineFontFlags f;
            OutlineFont = Enum.TryParse((string)d.Attribute("outlineFont"), out f) ? f : InterviewNodeOutlineFontFlags.None;
            Items = d.Elements("item").Select(DialogItem.Create).ToList();
        }
        internal XElement Element { get; private set; }
        public string Name { get; private set; }
        internal string Caption { get; private set; }
        internal string Resource { get; private set; }
        /// <summary>null for a plain dialog, "list" or "spreadsheet" for a repeated one.</summary>
        internal string Repeat { get; private set; }
        /// <summary>The true/false variable that must be true for the dialog to be asked, if any.</summary>
        internal string EnabledBy { get; private set; }
        internal bool ShowInOutline { get; private set; }
        /// <summary>Asked only in a popup interview, opened from an Include item.</summary>
        internal bool Popup { get; private set; }
        internal InterviewNodeOutlineFontFlags OutlineFont { get; private set; }
        internal List<DialogItem> Items { get; private set; }
    }

    public class DialogItem
    {
        internal static DialogItem Create(XElement e)
        {
            DialogItemType type = (DialogItemType)Enum.Parse(typeof(DialogItemType), (string)e.Attribute("type"));
            DialogItem item = type == DialogItemType.Number ? new NumberVariable(e) : type <= DialogItemType.MultipleChoice ? new Variable(e) : new DialogItem();
            item.Type = type;
            item.Prompt = (string)e.Attribute("prompt") ?? (string)e.Attribute("name");
            item.ShownBy = (string)e.Attribute("shownBy");
            item.Target = (string)e.Attribute("dialog");
            return item;
        }
        public DialogItemType Type { get; private set; }
        internal string Prompt { get; private set; }
        /// <summary>The true/false variable that must be true for the item to show, if any.</summary>
        internal string ShownBy { get; private set; }
        /// <summary>For an Include item: the dialog it opens as a popup interview.</summary>
        internal string Target { get; private set; }
    }

    public class Variable : DialogItem
    {
        internal Variable(XElement e)
        {
            Name = (string)e.Attribute("name");
            Required = (bool?)e.Attribute("required") ?? false;
            Options = new OptionList();
            foreach (XElement o in e.Elements("option")) Options.Add(new Option((string)o.Attribute("name"), (string)o.Attribute("prompt") ?? (string)o.Attribute("name")));
        }
        public string Name { get; private set; }
        public ValueType ValueType { get { return (ValueType)Enum.Parse(typeof(ValueType), Type.ToString()); } }
        internal bool Required { get; private set; }
        internal OptionList Options { get; private set; }
    }

    public class NumberVariable : Variable
    {
        internal NumberVariable(XElement e) : base(e)
        {
            DecimalPlaces = (int?)e.Attribute("decimals") ?? 0;
            Minimum = (double?)e.Attribute("min");
            Maximum = (double?)e.Attribute("max");
        }
        public int DecimalPlaces { get; private set; }
        internal double? Minimum { get; private set; }
        internal double? Maximum { get; private set; }
    }

    public class Option
    {
        internal Option(string name, string prompt) { Name = name; Prompt = prompt; }
        public string Name { get; private set; }
        public string Prompt { get; private set; }
    }

    /// <summary>A multiple-choice variable's options by name.</summary>
    public class OptionList : KeyedCollection<string, Option>
    {
        protected override string GetKeyForItem(Option item) { return item.Name; }
    }

    #endregion

    #region Nodes

    public class AnswerStatus
    {
        internal AnswerStatus(List<DialogItemNode> variables)
        {
            int answered = variables.Count(v => v.IsAnswered);
            Status = answered == 0 ? AnsweredStatus.Unanswered : answered == variables.Count ? AnsweredStatus.Answered : AnsweredStatus.Partial;
            IsUnansweredRequired = variables.Any(v => ((Variable)v.DialogItem).Required && !v.IsAnswered);
            IsHasErrorText = variables.Any(v => v.HasError);
        }
        public AnsweredStatus Status { get; private set; }
        public bool IsUnansweredRequired { get; private set; }
        /// <summary>A number answer lies outside its variable's min/max.</summary>
        public bool IsHasErrorText { get; private set; }
        internal string Key { get { return Status + "," + IsUnansweredRequired; } }
    }

    public abstract class BaseInterviewNode
    {
        internal BaseInterviewNode(Interview interview, InterviewNodeType type)
        {
            Interview = interview;
            Type = type;
            ID = interview.NextNodeID();
            Children = new List<InterviewNode>();
        }
        internal Interview Interview { get; private set; }
        public int ID { get; private set; }
        public InterviewNodeType Type { get; private set; }
        /// <summary>The blank iteration at the end of a repeat, where a new one is added.</summary>
        public bool New { get; internal set; }
        public List<InterviewNode> Children { get; private set; }
    }

    public class InterviewNode : BaseInterviewNode
    {
        private static readonly int[] s_noIndices = { -1, -1, -1, -1 };
        private string _lastCaption, _lastStatus, _lastChildren;
        private bool? _lastEnabled, _lastError;

        internal InterviewNode(Interview interview, InterviewNodeType type, InterviewNode parent, DialogDefinition dialog) : base(interview, type)
        {
            Parent = parent;
            Dialog = dialog;
            ItemNodes = new List<DialogItemNode>();
        }

        public InterviewNode Parent { get; private set; }
        public DialogDefinition Dialog { get; private set; }
        public string TemplateOfOrigin { get { return Interview.Template; } }
        public List<DialogItemNode> ItemNodes { get; private set; }
        /// <summary>The repeat indices of the node's answers, padded with -1.</summary>
        public virtual int[] Indices { get { return s_noIndices; } }
        public virtual string Caption { get { return Dialog.Caption; } }
        public virtual bool ShowInOutline { get { return Dialog.ShowInOutline; } }
        /// <summary>The stand-in shows no dialog inside another one.</summary>
        public bool IsOnParent { get { return false; } }
        public bool IsSpreadsheetRow { get { return Type == InterviewNodeType.DynamicInstance && ((RepeatNode)Parent).IsSpreadsheet; } }
        public virtual bool Enabled { get { return Parent == null || Parent.Enabled; } }
        public AnswerStatus AnsStatus { get { return new AnswerStatus(Variables.ToList()); } }
        public virtual IEnumerable<InterviewNode> OutlineChildren { get { return Enumerable.Empty<InterviewNode>(); } }
        public bool HasVisibleChildren { get { return OutlineChildren.Any(c => c.ShowInOutline); } }
        public InterviewNodeUpdateFlags UpdateFlags { get; private set; }
        public InterviewNodeUpdateFlags DescendantUpdateflags { get; private set; }

        /// <summary>The visible variables of the node and of its answered iterations.</summary>
        internal virtual IEnumerable<DialogItemNode> Variables
        {
            get { return ItemNodes.Where(i => i.Visible && i.DialogItem is Variable).Concat(Children.Where(c => !c.New).SelectMany(c => c.Variables)); }
        }

        /// <summary>The caption without its accelerator marks, and the definition's font for it.</summary>
        public string GetOutlineCaption(out InterviewNodeOutlineFontFlags outlineFontFlags)
        {
            outlineFontFlags = Dialog != null ? Dialog.OutlineFont : InterviewNodeOutlineFontFlags.None;
            return FixAmpersands(Caption ?? string.Empty, false);
        }

        /// <summary>Compares the node with its state at the last refresh and sets the update flags.</summary>
        internal void ComputeFlags()
        {
            DescendantUpdateflags = InterviewNodeUpdateFlags.None;
            foreach (InterviewNode c in Children)
            {
                c.ComputeFlags();
                DescendantUpdateflags |= c.UpdateFlags | c.DescendantUpdateflags;
            }
            InterviewNodeOutlineFontFlags font;
            string caption = GetOutlineCaption(out font) + font;
            AnswerStatus status = AnsStatus;
            string children = string.Join(",", OutlineChildren.Select(c => c.ID));
            UpdateFlags = (caption != _lastCaption ? InterviewNodeUpdateFlags.OutlineCaption : 0)
                | (status.Key != _lastStatus ? InterviewNodeUpdateFlags.AnsweredStatus : 0)
                | (status.IsHasErrorText != _lastError ? InterviewNodeUpdateFlags.AnsweredText : 0)
                | (Enabled != _lastEnabled ? InterviewNodeUpdateFlags.Enabled : 0)
                | (children != _lastChildren ? InterviewNodeUpdateFlags.OutlineChildren : 0);
            _lastCaption = caption;
            _lastStatus = status.Key;
            _lastError = status.IsHasErrorText;
            _lastEnabled = Enabled;
            _lastChildren = children;
        }

        /// <summary>Drops the accelerator marks of a caption ("&amp;Name") and halves doubled ampersands.</summary>
        public static string FixAmpersands(string text, bool htmlEncoded)
        {
            return htmlEncoded ? Regex.Replace(text, "&amp;(&amp;)?", m => m.Groups[1].Value)
                : Regex.Replace(text, "&(&|(?![a-zA-Z]+;|#[0-9]+;))", m => m.Groups[1].Value);
        }
    }

    public class RootNode : InterviewNode
    {
        internal RootNode(Interview interview) : base(interview, InterviewNodeType.Root, null, null)
        {
        }
        public override string Caption { get { return Interview.Engine.TemplateTitle; } }
        public override bool ShowInOutline { get { return false; } }
        public override IEnumerable<InterviewNode> OutlineChildren { get { return Children; } }
    }

    /// <summary>A dialog: a plain one holds its one iteration, a repeated one an iteration per answer set and a blank one.</summary>
    public class RepeatNode : InterviewNode
    {
        internal RepeatNode(Interview interview, InterviewNode parent, DialogDefinition dialog)
            : base(interview, dialog.Repeat == null ? InterviewNodeType.Dialog : InterviewNodeType.Repeat, parent, dialog)
        {
            Children.Add(new IterationNode(interview, this, 0));
        }
        public bool IsSpreadsheet { get { return Dialog.Repeat == "spreadsheet"; } }
        public int AnsweredIterationCount { get { return Children.Count(c => !c.New); } }
        public override bool Enabled
        {
            get { return Dialog.EnabledBy == null || Interview.Engine.GetAnswerValue<TrueFalseValue>(Dialog.EnabledBy, ValueType.TrueFalse, null).Value; }
        }
        public override IEnumerable<InterviewNode> OutlineChildren
        {
            get { return Type == InterviewNodeType.Repeat && !IsSpreadsheet ? Children : Enumerable.Empty<InterviewNode>(); }
        }

        /// <summary>Keeps one iteration per answered index of the dialog's variables, plus a blank new one.</summary>
        internal void SyncIterations()
        {
            if (Type != InterviewNodeType.Repeat) return;
            int count = 0;
            bool extendible = true;
            foreach (Variable v in Dialog.Items.OfType<Variable>())
            {
                Answer a = Interview.Engine.GetAnswer(v.Name, v.ValueType);
                if (a == null) continue;
                extendible &= a.UserExtendible;
                foreach (KeyValuePair<string, Value> kv in a.Values)
                    if (kv.Value.IsAnswered && kv.Key.Length > 0) count = Math.Max(count, int.Parse(kv.Key.Split(',')[0]) + 1);
            }
            int total = extendible ? count + 1 : Math.Max(count, 1);
            while (Children.Count < total) Children.Add(new IterationNode(Interview, this, Children.Count));
            if (Children.Count > total) Children.RemoveRange(total, Children.Count - total);
            for (int i = 0; i < total; i++) Children[i].New = extendible && i == count;
        }
    }

    public class IterationNode : InterviewNode
    {
        internal IterationNode(Interview interview, RepeatNode parent, int iterationNumber)
            : base(interview, InterviewNodeType.DynamicInstance, parent, parent.Dialog)
        {
            IterationNumber = iterationNumber;
            ItemNodes.AddRange(Dialog.Items.Select(i => new DialogItemNode(this, i)));
        }
        public int IterationNumber { get; private set; }
        public override int[] Indices
        {
            get { return Parent.Type == InterviewNodeType.Repeat ? new[] { IterationNumber, -1, -1, -1 } : base.Indices; }
        }
        public override string Caption
        {
            get { return Parent.Type == InterviewNodeType.Repeat ? string.Format("{0} ({1})", Dialog.Caption, IterationNumber + 1) : Dialog.Caption; }
        }
    }

    public class DialogItemNode
    {
        internal DialogItemNode(InterviewNode owner, DialogItem item)
        {
            Owner = owner;
            DialogItem = item;
        }
        internal InterviewNode Owner { get; private set; }
        public DialogItem DialogItem { get; private set; }
        public string Caption { get { return DialogItem.Prompt; } }
        public bool Visible
        {
            get { return DialogItem.ShownBy == null || Owner.Interview.Engine.GetAnswerValue<TrueFalseValue>(DialogItem.ShownBy, ValueType.TrueFalse, Owner.Indices).Value; }
        }
        internal Answer Answer
        {
            get { Variable v = DialogItem as Variable; return v != null ? Owner.Interview.Engine.GetAnswer(v.Name, v.ValueType) : null; }
        }
        internal bool IsAnswered { get { return Answer != null && Answer.GetAnswered(Owner.Indices); } }
        internal bool HasError
        {
            get
            {
                NumberVariable v = DialogItem as NumberVariable;
                if (v == null || !IsAnswered) return false;
                double n = Owner.Interview.Engine.GetAnswerValue<NumberValue>(v.Name, ValueType.Number, Owner.Indices).Value;
                return n < (v.Minimum ?? double.MinValue) || n > (v.Maximum ?? double.MaxValue);
            }
        }

        public OptionList GetOptions()
        {
            Variable v = DialogItem as Variable;
            return v != null ? v.Options : new OptionList();
        }
    }

    #endregion

    public class Interview
    {
        private int _lastNodeID;
        private InterviewNode _current;
        private bool _started;
        private bool _ignoreNextFocus;

        internal Interview(Engine engine, XElement definition, string template, bool isPopup)
        {
            Engine = engine;
            IsPopup = isPopup;
            Template = template;
            Root = new RootNode(this);
            foreach (XElement d in definition.Elements("dialog")) Root.Children.Add(new RepeatNode(this, Root, new DialogDefinition(d)));
        }

        internal Engine Engine { get; private set; }
        /// <summary>A popup interview, opened over the main one from a dialog's Include item.</summary>
        internal bool IsPopup { get; private set; }
        internal string Template { get; private set; }
        internal int NextNodeID() { return _lastNodeID++; }
        /// <summary>True while a navigation waits for the page's pre-navigate answer.</summary>
        internal bool NavigationPending { get; private set; }
        internal static bool AnyNavigationPending { get; private set; }

        public event EventHandler<RefreshInterviewEventArgs> RefreshDialogContent;
        public event EventHandler<RefreshInterviewEventArgs> RefreshOutline;
        public event EventHandler Closing;

        public RootNode Root { get; private set; }
        public PreferenceCache PreferenceCache { get { return Engine.PreferenceCache; } }

        /// <summary>The pages in order: a plain dialog's iteration, each iteration of a list repeat, a spreadsheet repeat whole.</summary>
        internal IEnumerable<InterviewNode> Pages
        {
            get
            {
                return Root.Children.Where(d => d.Enabled && (IsPopup || !d.Dialog.Popup)).SelectMany(d => d.Type == InterviewNodeType.Repeat && !((RepeatNode)d).IsSpreadsheet
                    ? d.Children : ((RepeatNode)d).IsSpreadsheet ? new[] { d } : d.Children.Take(1));
            }
        }

        /// <summary>The page on screen.</summary>
        internal InterviewNode CurrentPage { get { return _current; } }

        /// <summary>The node of the current page in the outline: a plain dialog's node, else the page.</summary>
        public InterviewNode CurrentOutlineNode
        {
            get { return _current != null && _current.Type == InterviewNodeType.DynamicInstance && _current.Parent.Type == InterviewNodeType.Dialog ? _current.Parent : _current; }
        }

        public string GetResourceString(string key)
        {
            return Locale.GetStr(key);
        }

        internal bool Started { get { return _started; } }

        internal void Start()
        {
            _started = true;
            Refresh(true);
            Navigate(Pages.FirstOrDefault(), true, false, (ok, message) => { });
        }

        /// <summary>Brings the repeats in line with the answers and tells the outline and the dialog what changed.</summary>
        internal void Refresh(bool currentNodeChanged)
        {
            if (!_started) return;
            foreach (RepeatNode d in Root.Children) d.SyncIterations();
            if (_current != null && !Pages.Contains(_current))
            {
                _current = Pages.FirstOrDefault();
                currentNodeChanged = true;
            }
            Root.ComputeFlags();
            RefreshInterviewEventArgs e = new RefreshInterviewEventArgs(Root.UpdateFlags | Root.DescendantUpdateflags, currentNodeChanged);
            if (RefreshOutline != null) RefreshOutline(this, e);
            if (RefreshDialogContent != null) RefreshDialogContent(this, e);
        }

        /// <summary>Goes to target once the page allows it, with the answer being edited committed first (Step has done so already).</summary>
        private void Navigate(InterviewNode target, bool raiseEvents, bool keepFocus, DialogControl.NavigationCallback callback)
        {
            Engine.DoAnswerSync();
            if (target == null || NavigationPending)
            {
                callback(false, null);
                return;
            }
            NavigationPending = AnyNavigationPending = true;
            PreNavigateJSAPIEventArgs args = new PreNavigateJSAPIEventArgs(_current != null ? _current.Dialog.Name : string.Empty, target.Dialog.Name, e =>
            {
                NavigationPending = AnyNavigationPending = false;
                if (e.Cancel)
                {
                    callback(false, e.CancelMessage);
                    return;
                }
                _current = target;
                _ignoreNextFocus |= keepFocus;
                Refresh(true);
                callback(true, null);
                Engine.RaiseNavigated(target.Dialog.Name);
            });
            if (raiseEvents) Engine.RaisePreNavigate(args);
            else args.CallBack(args);
        }

        /// <summary>The next (or previous) page that fits, with the answer being edited committed first.</summary>
        private InterviewNode Step(int direction, Func<InterviewNode, bool> fits)
        {
            Engine.DoAnswerSync();
            List<InterviewNode> pages = Pages.ToList();
            for (int i = pages.IndexOf(_current) + direction; i >= 0 && i < pages.Count; i += direction)
                if (fits(pages[i])) return pages[i];
            return null;
        }

        // Each navigation takes the name of what asked for it (empty from script or the outline) and a callback.
        public void GotoNext(string source, DialogControl.NavigationCallback callback) { Navigate(Step(1, p => true), true, false, callback); }
        public void GotoPrev(string source, DialogControl.NavigationCallback callback) { Navigate(Step(-1, p => true), true, false, callback); }
        public void GotoNextUnans(string source, DialogControl.NavigationCallback callback) { Navigate(Step(1, IsUnanswered), true, false, callback); }
        public void GotoPrevUnans(string source, DialogControl.NavigationCallback callback) { Navigate(Step(-1, IsUnanswered), true, false, callback); }
        public void GotoFirst(string source, DialogControl.NavigationCallback callback) { Navigate(Pages.FirstOrDefault(), true, false, callback); }
        public void GotoLast(string source, DialogControl.NavigationCallback callback) { Navigate(Pages.LastOrDefault(), true, false, callback); }

        /// <summary>Moves to the first page of the next (or previous) dialog.</summary>
        internal void GotoPage(int direction, DialogControl.NavigationCallback callback)
        {
            InterviewNode target = Step(direction, p => _current == null || p.Dialog != _current.Dialog);
            if (target != null && direction < 0) target = Pages.First(p => p.Dialog == target.Dialog);
            Navigate(target, true, false, callback);
        }

        private static bool IsUnanswered(InterviewNode page)
        {
            return page.AnsStatus.Status != AnsweredStatus.Answered;
        }

        /// <summary>Ends the interview: warns of required questions left, then asks the page whether it may complete.</summary>
        public void Finish(string source, DialogControl.NavigationCallback callback)
        {
            if (IsPopup)
            {
                Close();
                callback(true, null);
                return;
            }
            if (!Engine.DisableFinishWarning && Pages.Any(p => p.AnsStatus.IsUnansweredRequired) && !HtmlPage.Window.Confirm(Locale.GetStr("ui_finishwarning")))
            {
                callback(false, null);
                return;
            }
            if (!Engine.RaiseInterviewComplete())
            {
                callback(false, null);
                return;
            }
            Engine.RaiseChangeUIState(UIState.Done, null);
            callback(true, null);
        }

        /// <summary>Goes to a node's first page; keepFocus leaves the keyboard focus where it is.</summary>
        public void GotoDialog(InterviewNode node, string source, bool keepFocus, bool raiseEvents, DialogControl.NavigationCallback callback)
        {
            InterviewNode target = Pages.FirstOrDefault(p => p == node || p.Parent == node);
            if (target == null) callback(false, Locale.GetStr("ui_nodialog"));
            else Navigate(target, raiseEvents, keepFocus, callback);
        }

        public InterviewNode FindDialogByID(int id, bool outlineOnly)
        {
            return Find(Root, n => n.ID == id && (!outlineOnly || n.ShowInOutline));
        }

        private static InterviewNode Find(InterviewNode node, Func<InterviewNode, bool> fits)
        {
            if (fits(node)) return node;
            return node.Children.Select(c => Find(c, fits)).FirstOrDefault(n => n != null);
        }

        internal Variable FindVariable(string name)
        {
            return Root.Children.SelectMany(d => d.Dialog.Items).OfType<Variable>().FirstOrDefault(v => v.Name == name);
        }

        /// <summary>Keeps the dialog from taking the focus when it next shows.</summary>
        public void IgnoreNextFocus()
        {
            _ignoreNextFocus = true;
        }

        internal bool TakeIgnoreNextFocus()
        {
            bool ignore = _ignoreNextFocus;
            _ignoreNextFocus = false;
            return ignore;
        }

        public void ClearFocusItem()
        {
            Keyboard.ClearFocus();
        }

        /// <summary>The percentage of the interview's visible variables that are answered.</summary>
        public string Progress()
        {
            List<DialogItemNode> variables = Pages.Where(p => !p.New).SelectMany(p => p.Variables).ToList();
            return (variables.Count == 0 ? 0 : variables.Count(v => v.IsAnswered) * 100 / variables.Count).ToString();
        }

        internal string GetBookmark()
        {
            return _current != null ? BookmarkOf(_current) : string.Empty;
        }

        internal void GotoBookmark(string bookmark)
        {
            Navigate(Pages.FirstOrDefault(p => BookmarkOf(p) == bookmark), true, false, (ok, message) => { });
        }

        private static string BookmarkOf(InterviewNode page)
        {
            return page.Type == InterviewNodeType.DynamicInstance && page.Parent.Type == InterviewNodeType.Repeat
                ? page.Dialog.Name + ":" + ((IterationNode)page).IterationNumber : page.Dialog.Name;
        }

        /// <summary>Closes a popup interview: the page it was opened from comes back.</summary>
        internal void Close()
        {
            if (Closing != null) Closing(this, EventArgs.Empty);
        }
    }
}
