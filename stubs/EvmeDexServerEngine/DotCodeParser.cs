// Stand-in for the dot-code text formatting of the dialog library (EvmeDex.Server.Dialog and its
// DotCodeParserUtil). Its own small dot-code language: ".b", ".i" and ".u" switch bold, italic and underline,
// ".p" starts a new paragraph, and «Variable Name» stands for that variable's answer (at the repeat indices
// the engine's answer summary has entered), when answers are asked for.
using System;
using System.Text;
using System.Windows;
using EvmeDex.Server.Engine;

namespace EvmeDex.Server.Dialog
{
    public class StringParserSource
    {
        public StringParserSource(string text) { Text = text ?? string.Empty; }
        internal string Text { get; private set; }
    }

    /// <summary>Where the parser writes: plain text, and the styles and paragraphs of the dot codes.</summary>
    public abstract class DotCodeFormatter
    {
        protected DotCodeFormatter(StringBuilder output) { Output = output; }
        protected StringBuilder Output { get; private set; }
        internal virtual void Text(string text) { Output.Append(text); }
        internal abstract void Style(InterviewNodeOutlineFontFlags style, bool on);
        internal abstract void Paragraph();
    }

    /// <summary>Writes HTML: styles as tags, paragraphs as line breaks; the text as it stands.</summary>
    public class HtmlFormatter : DotCodeFormatter
    {
        public HtmlFormatter(StringBuilder output) : base(output) { }

        internal override void Style(InterviewNodeOutlineFontFlags style, bool on)
        {
            Output.Append(on ? "<" : "</").Append(style == InterviewNodeOutlineFontFlags.Bold ? "b" : style == InterviewNodeOutlineFontFlags.Italic ? "i" : "u").Append(">");
        }

        internal override void Paragraph() { Output.Append("<br />"); }

        /// <summary>A URL as an absolute one, relative ones taken from the plug-in's folder; escape escapes it first.</summary>
        public static Uri MakeAbsoluteUrl(string url, bool escape)
        {
            Uri uri = new Uri(escape ? Uri.EscapeUriString(url) : url, UriKind.RelativeOrAbsolute);
            return uri.IsAbsoluteUri ? uri : new Uri(new Uri(AppDomain.CurrentDomain.BaseDirectory), uri);
        }
    }

    /// <summary>Writes plain text: styles dropped, paragraphs as line breaks, or spaces when nothing wraps.</summary>
    public class StringFormatter : DotCodeFormatter
    {
        private readonly TextWrapping _wrapping;

        public StringFormatter(StringBuilder output, TextWrapping wrapping) : base(output) { _wrapping = wrapping; }

        internal override void Style(InterviewNodeOutlineFontFlags style, bool on) { }

        internal override void Paragraph() { Output.Append(_wrapping == TextWrapping.NoWrap ? " " : "\r\n"); }
    }
}

namespace EvmeDex.Server.Dialog.DotCodeParserUtil
{
    public class DotCodeParser
    {
        private static Engine.Engine s_engine;
        private readonly Engine.Engine _engine;

        internal DotCodeParser(Engine.Engine engine)
        {
            _engine = s_engine = engine;
        }

        /// <summary>Parses with this engine's answers.</summary>
        public void Parse(StringParserSource source, HtmlFormatter formatter, bool insertAnswers)
        {
            Parse(source, formatter, insertAnswers ? _engine : null);
        }

        /// <summary>Parses with the plug-in's engine's answers.</summary>
        public static void Parse(StringParserSource source, DotCodeFormatter formatter, bool insertAnswers)
        {
            Parse(source, formatter, insertAnswers ? s_engine : null);
        }

        private static void Parse(StringParserSource source, DotCodeFormatter formatter, Engine.Engine engine)
        {
            string t = source.Text;
            InterviewNodeOutlineFontFlags styles = InterviewNodeOutlineFontFlags.None;
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < t.Length; i++)
            {
                int end;
                // A code starts a word or ends one: ".bRent.b" is bold, "file.bak" is text.
                if (t[i] == '.' && i + 1 < t.Length && "biup".IndexOf(t[i + 1]) >= 0
                    && (i == 0 || char.IsWhiteSpace(t[i - 1]) || i + 2 == t.Length || !char.IsLetterOrDigit(t[i + 2])))
                {
                    formatter.Text(text.ToString());
                    text.Clear();
                    char code = t[++i];
                    if (code == 'p')
                    {
                        formatter.Paragraph();
                        continue;
                    }
                    InterviewNodeOutlineFontFlags style = code == 'b' ? InterviewNodeOutlineFontFlags.Bold : code == 'i' ? InterviewNodeOutlineFontFlags.Italic : InterviewNodeOutlineFontFlags.Underline;
                    styles ^= style;
                    formatter.Style(style, (styles & style) != 0);
                }
                else if (t[i] == '«' && engine != null && (end = t.IndexOf('»', i)) > i)
                {
                    text.Append(AnswerText(engine, t.Substring(i + 1, end - i - 1)) ?? t.Substring(i, end - i + 1));
                    i = end;
                }
                else
                {
                    text.Append(t[i]);
                }
            }
            formatter.Text(text.ToString());
            foreach (InterviewNodeOutlineFontFlags style in new[] { InterviewNodeOutlineFontFlags.Bold, InterviewNodeOutlineFontFlags.Italic, InterviewNodeOutlineFontFlags.Underline })
                if ((styles & style) != 0) formatter.Style(style, false);
        }

        /// <summary>The answer's text (at the repeat indices, else outside repeats), the interview's unanswered text when it has
        /// none, or null to leave the reference.</summary>
        private static string AnswerText(Engine.Engine engine, string name)
        {
            Answer answer = engine.GetAnswer(name, engine.GetValueType(name));
            Value value;
            if (answer != null && (answer.Values.TryGetValue(Answer.Key(engine.RepeatIndices), out value) || answer.Values.TryGetValue(string.Empty, out value))
                && value.IsAnswered) return value.Text;
            return engine.DefaultUnansweredText;
        }
    }
}
