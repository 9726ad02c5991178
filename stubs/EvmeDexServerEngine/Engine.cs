// Stand-in for the interview engine library (EvmeDex.Server.Engine), which is not here: a plain in-memory
// engine with only the members the interview client calls. It reads one interview from a small definition
// file (TemplatePath + Template, see SampleInterview.xml), keeps the answers by variable, type and repeat
// indices, and serialises them in its own plain XML.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using EvmeDex.Server.Dialog.DotCodeParserUtil;

namespace EvmeDex.Server.Engine
{
    public enum UIState { NormalInterview, Done, Error, TemplateDownloadProgressChanged }

    public enum ValueType { Unknown, Text, Number, Date, TrueFalse, MultipleChoice }

    public enum SortDirection { None, Ascending, Descending }

    public class ChangeUIStateEventArgs : EventArgs
    {
        public ChangeUIStateEventArgs(UIState state, string message) { State = state; Message = message; }
        public UIState State { get; private set; }
        public string Message { get; private set; }
    }

    public class TemplateDownloadProgressChangedEventArgs : EventArgs
    {
        public TemplateDownloadProgressChangedEventArgs(int progressPercentage) { ProgressPercentage = progressPercentage; }
        public int ProgressPercentage { get; private set; }
    }

    public class NavigatedJSAPIEventArgs : EventArgs
    {
        public NavigatedJSAPIEventArgs(string dialogName) { DialogName = dialogName; }
        public string DialogName { get; private set; }
    }

    public class PreNavigateJSAPIEventArgs : EventArgs
    {
        public PreNavigateJSAPIEventArgs(string dialogName, string targetName, Action<PreNavigateJSAPIEventArgs> callBack)
        {
            DialogName = dialogName;
            TargetName = targetName;
            CallBack = callBack;
        }
        public string DialogName { get; private set; }
        public string TargetName { get; private set; }
        public bool Cancel { get; set; }
        public string CancelMessage { get; set; }
        /// <summary>Called by whoever handled the event, once it knows whether the navigation may go on.</summary>
        public Action<PreNavigateJSAPIEventArgs> CallBack { get; private set; }
    }

    public class InterviewCompleteEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
    }

    /// <summary>
    /// The interview's definition file. The stand-in reads it at once when the engine is made, and reports it
    /// complete when the interview starts, the first moment the page listens.
    /// </summary>
    public class Templates
    {
        public event EventHandler<TemplateDownloadProgressChangedEventArgs> TemplateDownloadProgressChanged;

        internal XElement Load(string path)
        {
            return XDocument.Load(path).Root;
        }

        internal void OnDownloaded()
        {
            if (TemplateDownloadProgressChanged != null) TemplateDownloadProgressChanged(this, new TemplateDownloadProgressChangedEventArgs(100));
        }
    }

    /// <summary>The outline, page and resource pane preferences of the interview, from its definition.</summary>
    public class PreferenceCache
    {
        internal PreferenceCache(XElement d)
        {
            HideInterviewOutline = Engine.Flag(d, "hideOutline");
            OutlineVisibleMod = Engine.Flag(d, "outlineToggle");
            OutlineVisibleInitially = Engine.Flag(d, "outlineVisible");
            SinglePageMod = Engine.Flag(d, "pageModeToggle");
            ResourcePaneVisibleInitially = Engine.Flag(d, "resourcePaneVisible");
            ResourcePaneVisibleMod = Engine.Flag(d, "resourcePaneToggle");
        }
        public bool HideInterviewOutline { get; private set; }
        public bool OutlineVisibleMod { get; private set; }
        public bool OutlineVisibleInitially { get; private set; }
        public bool SinglePageMod { get; private set; }
        public bool ResourcePaneVisibleInitially { get; private set; }
        public bool ResourcePaneVisibleMod { get; private set; }
    }

    /// <summary>The interview's user-interface strings, from the string elements of its definition.</summary>
    public static class Locale
    {
        internal static readonly Dictionary<string, string> Strings = new Dictionary<string, string>();

        public static string GetStr(string key)
        {
            string s;
            return Strings.TryGetValue(key, out s) ? s : null;
        }
    }

    /// <summary>Handed to page script by the client; the stand-in offers script nothing beyond the object.</summary>
    public class LocaleHelper
    {
    }

    public abstract class Value
    {
        public bool IsAnswered { get; protected set; }
        /// <summary>The value as it is written in the answers XML and in dot-code text.</summary>
        internal abstract string Text { get; }
    }

    public class TextValue : Value
    {
        public static readonly TextValue Unanswered = new TextValue();
        public TextValue() { }
        public TextValue(string value) { Value = value; IsAnswered = true; }
        public string Value { get; private set; }
        internal override string Text { get { return Value; } }
    }

    public class NumberValue : Value
    {
        public static readonly NumberValue Unanswered = new NumberValue();
        public NumberValue() { }
        public NumberValue(double value) { Value = value; IsAnswered = true; }
        public double Value { get; private set; }
        internal override string Text { get { return Value.ToString(System.Globalization.CultureInfo.InvariantCulture); } }
    }

    public class TrueFalseValue : Value
    {
        public static readonly TrueFalseValue Unanswered = new TrueFalseValue();
        public TrueFalseValue() { }
        public TrueFalseValue(bool value) { Value = value; IsAnswered = true; }
        public bool Value { get; private set; }
        internal override string Text { get { return Value ? "true" : "false"; } }
    }

    public class DateValue : Value
    {
        public static readonly DateValue Unanswered = new DateValue();
        public DateValue() { }
        public DateValue(DateTime value) { Value = value; IsAnswered = true; }
        public DateTime Value { get; private set; }
        internal override string Text { get { return Value.ToString("yyyy-MM-dd"); } }
    }

    public class MultipleChoiceValue : Value
    {
        public static readonly MultipleChoiceValue Unanswered = new MultipleChoiceValue();
        public MultipleChoiceValue() { Choices = new string[0]; }
        /// <summary>One option name, or several separated by '|'.</summary>
        public MultipleChoiceValue(string value) { Value = value; Choices = value.Split('|'); IsAnswered = true; }
        public string Value { get; private set; }
        public string[] Choices { get; private set; }
        internal override string Text { get { return Value; } }
    }

    /// <summary>One variable's answers of one type, by repeat indices.</summary>
    public class Answer
    {
        internal Answer(string name, ValueType type) { Name = name; Type = type; UserExtendible = UserModifiable = true; }
        internal string Name { get; private set; }
        internal ValueType Type { get; private set; }
        internal bool Marked { get; set; }
        internal bool UserExtendible { get; set; }
        internal bool UserModifiable { get; set; }
        internal readonly SortedDictionary<string, Value> Values = new SortedDictionary<string, Value>();

        public bool GetAnswered(int[] indices)
        {
            Value v;
            return Values.TryGetValue(Key(indices), out v) && v.IsAnswered;
        }

        /// <summary>The indices up to the first -1, e.g. "2" for {2, -1, -1, -1}; "" outside repeats.</summary>
        internal static string Key(int[] indices)
        {
            return indices == null ? string.Empty : string.Join(",", indices.TakeWhile(i => i >= 0));
        }
    }

    public class Engine
    {
        private readonly Dictionary<string, Answer> _answers = new Dictionary<string, Answer>();
        private readonly Stack<string> _templates = new Stack<string>();
        private readonly Stack<int> _repeatIndices = new Stack<int>();
        private readonly string _loadError;
        /// <summary>The main interview, which holds every dialog of the definition, popup ones too.</summary>
        private readonly Interview _main;
        private string _answerDTD;
        private int _bulkChanges;
        private bool _changedInBulk;

        public Engine(string templatePath, string template, string assemblyName)
        {
            Templates = new Templates();
            DotCodeParser = new DotCodeParser(this);
            XElement d;
            try
            {
                d = Templates.Load(System.IO.Path.Combine(templatePath, template));
            }
            catch (Exception ex)
            {
                _loadError = ex.Message;
                d = new XElement("interview");
            }
            foreach (XElement s in d.Elements("string")) Locale.Strings[(string)s.Attribute("key")] = s.Value;
            TemplateTitle = (string)d.Attribute("title");
            DocPreviewEnabled = Flag(d, "docPreview");
            AnswerSummaryEnabled = Flag(d, "answerSummary");
            ProgressBarEnabled = Flag(d, "progressBar");
            SaveAnswersUrl = (string)d.Attribute("saveAnswersUrl");
            ShowAllResourceButtons = Flag(d, "showAllResourceButtons");
            ResourcePaneInitialHeight = (int?)d.Attribute("resourcePaneHeight") ?? 0;
            InterviewOutlineInitialWidth = (int?)d.Attribute("outlineWidth") ?? 0;
            DefaultUnansweredText = (string)d.Attribute("unansweredText");
            PreferenceCache = new PreferenceCache(d);
            CurrentInterview = _main = new Interview(this, d, template, false);
        }

        internal static bool Flag(XElement e, string name)
        {
            return (bool?)e.Attribute(name) ?? false;
        }

        public event EventHandler<ChangeUIStateEventArgs> ChangeUIState;
        public event EventHandler<NavigatedJSAPIEventArgs> NavigatedJSAPI;
        public event EventHandler<PreNavigateJSAPIEventArgs> PreNavigateJSAPI;
        public event EventHandler<InterviewCompleteEventArgs> InterviewComplete;
        /// <summary>Raised by DoAnswerSync so that the dialog commits the answer being edited.</summary>
        internal event EventHandler AnswerSync;

        public Templates Templates { get; private set; }
        /// <summary>The interview on top: the main one, or the popup interview open over it.</summary>
        public Interview CurrentInterview { get; internal set; }
        public PreferenceCache PreferenceCache { get; private set; }
        public DotCodeParser DotCodeParser { get; private set; }
        public InterviewNode CurrentOutlineNode { get { return CurrentInterview.CurrentOutlineNode; } }
        /// <summary>A bookmark asked for before the interview started or while a navigation was under way, gone to once it has ended.</summary>
        public string QueuedBookmark { get; private set; }

        public string TemplateTitle { get; set; }
        public bool DocPreviewEnabled { get; set; }
        public bool AnswerSummaryEnabled { get; set; }
        public bool ProgressBarEnabled { get; set; }
        public string SaveAnswersUrl { get; set; }
        public bool ShowAllResourceButtons { get; set; }
        public int ResourcePaneInitialHeight { get; set; }
        public int InterviewOutlineInitialWidth { get; set; }
        public bool RequiredAsterisk { get; set; }
        public bool DisableFinishWarning { get; set; }
        public string InterviewImageUrl { get; set; }
        /// <summary>Kept for the page; the stand-in has no test-only behaviour.</summary>
        public bool TestMode { get; set; }
        /// <summary>Kept for the page; the stand-in's linear order is the outline's order.</summary>
        public bool NextFollowsOutline { get; set; }
        public string DefaultUnansweredText { get; set; }

        public static void Alert(string message)
        {
            MessageBox.Show(message);
        }

        public string GetResourceString(string key)
        {
            return Locale.GetStr(key);
        }

        /// <summary>Starts the interview once its dialog is on screen: reads the definition's progress, shows the first dialog.</summary>
        internal void Start()
        {
            if (_loadError != null)
            {
                RaiseChangeUIState(UIState.Error, _loadError);
                return;
            }
            Templates.OnDownloaded();
            RaiseChangeUIState(UIState.NormalInterview, null);
            CurrentInterview.Start();
        }

        internal void RaiseChangeUIState(UIState state, string message)
        {
            if (ChangeUIState != null) ChangeUIState(this, new ChangeUIStateEventArgs(state, message));
        }

        internal void RaisePreNavigate(PreNavigateJSAPIEventArgs e)
        {
            if (PreNavigateJSAPI != null) PreNavigateJSAPI(this, e);
            else e.CallBack(e);
        }

        internal void RaiseNavigated(string dialogName)
        {
            if (NavigatedJSAPI != null) NavigatedJSAPI(this, new NavigatedJSAPIEventArgs(dialogName));
        }

        internal bool RaiseInterviewComplete()
        {
            InterviewCompleteEventArgs e = new InterviewCompleteEventArgs();
            if (InterviewComplete != null) InterviewComplete(this, e);
            return !e.Cancel;
        }

        #region Answers

        private Answer FindAnswer(string name, ValueType type, bool create)
        {
            Answer a;
            string key = type + ":" + name;
            if (!_answers.TryGetValue(key, out a) && create) _answers[key] = a = new Answer(name, type);
            return a;
        }

        public Answer GetAnswer(string name, ValueType type)
        {
            return FindAnswer(name, type, false);
        }

        /// <summary>The type of the variable in the definition, else of its answers; a missing variable is text.</summary>
        public ValueType GetValueType(string name)
        {
            Variable v = _main.FindVariable(name);
            if (v != null) return v.ValueType;
            Answer a = _answers.Values.FirstOrDefault(x => x.Name == name);
            return a != null ? a.Type : ValueType.Text;
        }

        public void SetValueType(string name, ValueType type, bool marked)
        {
            FindAnswer(name, type, true).Marked = marked;
        }

        public void LoadAnswerValue(string name, Value value, bool replace, bool userExtendible, bool userModifiable, int[] indices)
        {
            Answer a = FindAnswer(name, TypeOf(value), true);
            string key = Answer.Key(indices);
            if (replace || !a.Values.ContainsKey(key)) a.Values[key] = value;
            a.UserExtendible = userExtendible;
            a.UserModifiable = userModifiable;
            OnAnswersChanged();
        }

        public T GetAnswerValue<T>(string name, ValueType type, int[] indices) where T : Value, new()
        {
            Answer a = FindAnswer(name, type, false);
            Value v = null;
            if (a != null) a.Values.TryGetValue(Answer.Key(indices), out v);
            return v as T ?? new T();
        }

        public void ClearAnswer(string name, ValueType type, int[] indices)
        {
            Answer a = FindAnswer(name, type, false);
            if (a != null && a.Values.Remove(Answer.Key(indices))) OnAnswersChanged();
        }

        public void ClearAnswers()
        {
            _answers.Clear();
            OnAnswersChanged();
        }

        private static ValueType TypeOf(Value value)
        {
            if (value is NumberValue) return ValueType.Number;
            if (value is TrueFalseValue) return ValueType.TrueFalse;
            if (value is DateValue) return ValueType.Date;
            if (value is MultipleChoiceValue) return ValueType.MultipleChoice;
            return ValueType.Text;
        }

        public bool InBulkAnswerChange { get { return _bulkChanges > 0; } }

        public void BeginBulkAnswerChange()
        {
            _bulkChanges++;
        }

        public void EndBulkAnswerChange(bool updateIfNecessary = true)
        {
            if (_bulkChanges > 0 && --_bulkChanges == 0 && _changedInBulk && updateIfNecessary)
            {
                _changedInBulk = false;
                CurrentInterview.Refresh(false);
            }
        }

        /// <summary>The page has loaded all its answers: the repeats and the outline follow them.</summary>
        public void AnswerLoadingComplete()
        {
            CurrentInterview.Refresh(false);
        }

        private void OnAnswersChanged()
        {
            if (InBulkAnswerChange) _changedInBulk = true;
            else CurrentInterview.Refresh(false);
        }

        public void DoAnswerSync()
        {
            if (AnswerSync != null) AnswerSync(this, EventArgs.Empty);
        }

        public void SetAnswerDTD(string dtd)
        {
            _answerDTD = dtd;
        }

        /// <summary>The answers as XML; with includeDTD, headed by the document type the page set.</summary>
        public string GetXMLAnswers(bool includeDTD)
        {
            XElement answers = new XElement("Answers", new XAttribute("title", TemplateTitle ?? string.Empty));
            foreach (Answer a in _answers.Values.Where(x => x.Values.Count > 0 || x.Marked))
            {
                XElement answer = new XElement("Answer", new XAttribute("name", a.Name), new XAttribute("type", a.Type), a.Marked ? new XAttribute("marked", true) : null);
                foreach (KeyValuePair<string, Value> v in a.Values)
                    answer.Add(new XElement("Value", v.Key.Length > 0 ? new XAttribute("indices", v.Key) : null, v.Value.IsAnswered ? v.Value.Text : null,
                        v.Value.IsAnswered ? null : new XAttribute("unanswered", true)));
                answers.Add(answer);
            }
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n" + (includeDTD && _answerDTD != null ? _answerDTD + "\r\n" : string.Empty) + answers;
        }

        #endregion

        #region Answer summary context

        public void PushTemplate(string template)
        {
            _templates.Push(template);
        }

        public void PopTemplate(string template)
        {
            if (_templates.Count > 0 && _templates.Peek() == template) _templates.Pop();
        }

        /// <summary>Enters a repeat for dot codes. Filters and sort orders are not supported; the client passes none.</summary>
        public void PushRpt(string dialogName, string filter, string sortVariable1, SortDirection sortDirection1, string sortVariable2, SortDirection sortDirection2, string sortVariable3, bool sortDescending3)
        {
            _repeatIndices.Push(0);
        }

        public void IncRpt()
        {
            if (_repeatIndices.Count > 0) _repeatIndices.Push(_repeatIndices.Pop() + 1);
        }

        public void PopRpt()
        {
            if (_repeatIndices.Count > 0) _repeatIndices.Pop();
        }

        /// <summary>The repeat indices that dot codes read variables at, outermost first.</summary>
        internal int[] RepeatIndices { get { return _repeatIndices.Reverse().ToArray(); } }

        #endregion

        #region Bookmarks

        /// <summary>The current page as "dialog name" or "dialog name:iteration".</summary>
        public string GetBookmark()
        {
            return CurrentInterview.GetBookmark();
        }

        public void GotoBookmark(string bookmark)
        {
            if (CurrentInterview.NavigationPending || !CurrentInterview.Started)
            {
                QueuedBookmark = bookmark;
                return;
            }
            QueuedBookmark = null;
            CurrentInterview.GotoBookmark(bookmark);
        }

        #endregion
    }
}
