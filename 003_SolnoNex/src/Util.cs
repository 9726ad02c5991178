/*
 * Shared outliner helpers. They parse field text into a keyword, node type and display text, and
 * run a Word macro by name through late binding. They also walk an OutlineNode tree depth-first
 * with a visitor that can stop the walk, paired with FindOutlineNodeState to look a node up by
 * bookmark name. Finally they load color palettes from a per-user registry key, where each color
 * falls back to a built-in default when its value is missing or malformed, and the nested and
 * sequential palettes also report how many leading entries are in use.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace SolnoNex
{
    public static class Util
    {
        public const string BookmarkPrefix = "HD_";
        /// <summary>
        /// GetDefaultColors sizes its array by NestedColorCount, but GetSequentialColors indexes
        /// that array up to SequentialColorCount, so the sequential count must not exceed the
        /// nested one.
        /// </summary>
        public static readonly int NestedColorCount = 20;
        public static readonly int SequentialColorCount = 20;

        /// <summary>
        /// Returns the trimmed text up to its first space, or the whole text when there is no
        /// space: "  IF x = 1 " gives "IF". Only a space splits the text, not a tab, and blank
        /// input gives an empty string.
        /// </summary>
        public static string GetKeyword(string fieldText)
        {
            string text = fieldText.Trim();
            int spaceIndex = text.IndexOf(' ', 0);
            return (spaceIndex > 0) ? text.Substring(0, spaceIndex) : text;
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so "if x" or an empty field falls through to
        /// Variable.
        /// </summary>
        public static OutlineNodeType GetOutlineNodeType(string fieldText)
        {
            switch (GetKeyword(fieldText))
            {
                case "IF": return OutlineNodeType.If;
                case "ELSE": return OutlineNodeType.Else;
                case "END": return OutlineNodeType.End;
                case "ASK": return OutlineNodeType.Ask;
                case "INSERT": return OutlineNodeType.Insert;
                case "REPEAT": return OutlineNodeType.Repeat;
                case "SPAN": return OutlineNodeType.Span;
                case "ASSEMBLE": return OutlineNodeType.Assemble;
                case "PLAY": return OutlineNodeType.Play;
                case "LANGUAGE": return OutlineNodeType.Language;
                case "DEBUG": return OutlineNodeType.Debug;
                default: return OutlineNodeType.Variable;
            }
        }

        /// <summary>
        /// Cuts the trimmed text at the first colon outside double quotes, judged by the parity of
        /// the quotes seen so far. For IF x = "a:b" : rest, the quoted colon is skipped and the
        /// result is IF x = "a:b" followed by a space, because the text is not trimmed after the
        /// cut. With no such colon the whole trimmed text is returned, and an unmatched quote makes
        /// every later colon count as quoted.
        /// </summary>
        public static string GetOutlineNodeText(string fieldText)
        {
            string text = fieldText.Trim();
            int quoteCount = 0, end = 0;
            while (end < text.Length)
            {
                if (text[end] == '"')
                    ++quoteCount;
                else if (text[end] == ':' && quoteCount % 2 == 0)
                    break;
                ++end;
            }
            return text.Substring(0, end);
        }

        /// <summary>
        /// Called for each node with its depth (0 for the top list) and the caller's state;
        /// returning false stops the whole walk.
        /// </summary>
        public delegate bool OutlineNodeVisitor(OutlineNode outlineNode, int level, object userState);

        /// <summary>
        /// Puts the macro name in front of the arguments and invokes Run on the Word Application
        /// through reflection, so any number of arguments is passed late-bound. For example,
        /// RunMacro("M", 1, "a") calls Run with {"M", 1, "a"}. Any failure from Run is rethrown
        /// with the macro's name, and the original exception is kept as the inner one.
        /// </summary>
        public static void RunMacro(string macroName, params object[] macroArgs)
        {
            /* Strangely, the way to do this seems to be to call Application.Run(macroName, arg1, arg2, .... arg5) */
            object[] fullMacroArgs = new object[macroArgs.Length + 1];
            fullMacroArgs[0] = macroName;
            Array.Copy(macroArgs, 0, fullMacroArgs, 1, macroArgs.Length);

            try
            {
                Globals.ThisAddIn.Application.GetType().InvokeMember
                (
                    "Run",
                    System.Reflection.BindingFlags.InvokeMethod,
                    null,
                    Globals.ThisAddIn.Application,
                    fullMacroArgs
                );
            }
            catch (Exception e)
            {
                throw new Exception(string.Format("Failed to Run() Microsoft Word macro '{0}'", macroName), e);
            }
        }

        /// <summary>
        /// Walks the tree depth-first, visiting each node before its children, which get level + 1.
        /// A false from the visitor at any depth is returned straight up through every recursive
        /// call, so no further node is visited. An empty list, or a walk that is never stopped,
        /// returns true.
        /// </summary>
        public static bool VisitOutlineNodes(IList<OutlineNode> outlineNodes, OutlineNodeVisitor outlineNodeVisitor, int level = 0, object userState = null)
        {
            foreach (OutlineNode outlineNode in outlineNodes)
            {
                if (!outlineNodeVisitor(outlineNode, level, userState))
                    return false;

                if (outlineNode.ChildNodes.Count > 0)
                {
                    if (!VisitOutlineNodes(outlineNode.ChildNodes, outlineNodeVisitor, level + 1, userState))
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// userState must be a FindOutlineNodeState, or the cast throws. Names are compared
        /// ordinally, so case matters. The first match in visit order is stored, and false ends the
        /// walk. With no match the walk returns true and FoundOutlineNode stays null on a new
        /// state.
        /// </summary>
        public static bool FindOutlineNodeVisitor(OutlineNode outlineNode, int level, object userState)
        {
            FindOutlineNodeState state = (FindOutlineNodeState)userState;
            if (string.CompareOrdinal(outlineNode.BookmarkName, state.BookmarkName) == 0)
            {
                state.FoundOutlineNode = outlineNode;
                return false;
            }

            return true; // continue
        }

        /// <summary>
        /// Fills foreground arrays and B arrays, whose defaults are white, with one slot per
        /// StandardColor member. Each slot is read from the registry or takes its default. A
        /// missing key makes OpenSubKey return null, so every slot gets its default.
        /// </summary>
        public static void GetStandardColors(out Color[] standardColors, out Color[] standardColorsB)
        {
            var regKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\EvmeDex\\EvmeDex\\Development");

            standardColors = new Color[Enum.GetNames(typeof(StandardColor)).Length];
            standardColors[(int)StandardColor.Variable] = GetColorFromRegColorString(regKey, "Template Var", Colors.Blue);
            standardColors[(int)StandardColor.Repeat] = GetColorFromRegColorString(regKey, "Template Repeat", Color.FromRgb(180, 0, 0));
            standardColors[(int)StandardColor.If] = GetColorFromRegColorString(regKey, "Template If", Colors.Green);
            standardColors[(int)StandardColor.Ask] = GetColorFromRegColorString(regKey, "Template Ask", Color.FromRgb(190, 150, 0));
            standardColors[(int)StandardColor.Insert] = GetColorFromRegColorString(regKey, "Template Insert", Color.FromRgb(152, 0, 200));
            standardColors[(int)StandardColor.Span] = GetColorFromRegColorString(regKey, "Template Span", Colors.Teal);
            standardColors[(int)StandardColor.Comment] = GetColorFromRegColorString(regKey, "Template Comment", Colors.Gray);

            standardColorsB = new Color[Enum.GetNames(typeof(StandardColor)).Length];
            standardColorsB[(int)StandardColor.Variable] = GetColorFromRegColorString(regKey, "Template Var B", Colors.White);
            standardColorsB[(int)StandardColor.Repeat] = GetColorFromRegColorString(regKey, "Template Repeat B", Colors.White);
            standardColorsB[(int)StandardColor.If] = GetColorFromRegColorString(regKey, "Template If B", Colors.White);
            standardColorsB[(int)StandardColor.Ask] = GetColorFromRegColorString(regKey, "Template Ask B", Colors.White);
            standardColorsB[(int)StandardColor.Insert] = GetColorFromRegColorString(regKey, "Template Insert B", Colors.White);
            standardColorsB[(int)StandardColor.Span] = GetColorFromRegColorString(regKey, "Template Span B", Colors.White);
            standardColorsB[(int)StandardColor.Comment] = GetColorFromRegColorString(regKey, "Template Comment B", Colors.White);

            if (regKey != null)
                regKey.Close();
        }

        /// <summary>
        /// Slot i reads the value numbered i+1. Foregrounds default to a five-color cycle and
        /// backgrounds to white.
        /// </summary>
        public static void GetNestedColors(out Color[] nestedColors, out Color[] nestedColorsB, out int nestedColorCount)
        {
            var regKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\EvmeDex\\EvmeDex\\Development");

            Color[] defaultColors;
            GetDefaultColors(out defaultColors);

            nestedColors = new Color[NestedColorCount];
            for (int i = 0; i < NestedColorCount; ++i)
                nestedColors[i] = GetColorFromRegColorString(regKey, string.Format("Template Nested {0}", (i + 1)), defaultColors[i]);

            nestedColorsB = new Color[NestedColorCount];
            for (int i = 0; i < NestedColorCount; ++i)
                nestedColorsB[i] = GetColorFromRegColorString(regKey, string.Format("Template Nested B {0}", (i + 1)), Colors.White);

            if (regKey != null)
                regKey.Close();

            // find the enabled value
            nestedColorCount = NestedColorCount;
            // The first slot from index 1 on with a black foreground and a white background ends
            // the in-use list, and its index becomes the count; slot 0 is never tested, so the
            // count is at least 1. Example: "Template Nested 4" set to 0,0,0 with no B value
            // matches slot 3, giving a count of 3. No default foreground is black, so without
            // registry values the count stays 20.
            for (int i = 1; i < NestedColorCount; ++i)
            {
                if (nestedColors[i] == Colors.Black && nestedColorsB[i] == Colors.White)
                {
                    nestedColorCount = i;
                    break;
                }
            }
        }

        /// <summary>
        /// Works like GetNestedColors, but the background defaults come in bands of five: white,
        /// light yellow, light cyan, then light magenta.
        /// </summary>
        public static void GetSequentialColors(out Color[] sequentialColors, out Color[] sequentialColorsB, out int sequentialColorCount)
        {
            var regKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\EvmeDex\\EvmeDex\\Development");

            Color[] defaultColors;
            GetDefaultColors(out defaultColors);

            sequentialColors = new Color[SequentialColorCount];
            for (int i = 0; i < SequentialColorCount; ++i)
                sequentialColors[i] = GetColorFromRegColorString(regKey, string.Format("Template Sequential {0}", (i + 1)), defaultColors[i]);

            // Reuses the array for the background defaults; this must come after the foreground
            // loop has read the original values.
            defaultColors[0] = Colors.White;
            defaultColors[1] = Colors.White;
            defaultColors[2] = Colors.White;
            defaultColors[3] = Colors.White;
            defaultColors[4] = Colors.White;
            defaultColors[5] = Color.FromRgb(255, 255, 192); // light yellow
            defaultColors[6] = Color.FromRgb(255, 255, 192);
            defaultColors[7] = Color.FromRgb(255, 255, 192);
            defaultColors[8] = Color.FromRgb(255, 255, 192);
            defaultColors[9] = Color.FromRgb(255, 255, 192);
            defaultColors[10] = Color.FromRgb(192, 255, 255); // light cyan
            defaultColors[11] = Color.FromRgb(192, 255, 255);
            defaultColors[12] = Color.FromRgb(192, 255, 255);
            defaultColors[13] = Color.FromRgb(192, 255, 255);
            defaultColors[14] = Color.FromRgb(192, 255, 255);
            defaultColors[15] = Color.FromRgb(255, 192, 255); // light magenta
            defaultColors[16] = Color.FromRgb(255, 192, 255);
            defaultColors[17] = Color.FromRgb(255, 192, 255);
            defaultColors[18] = Color.FromRgb(255, 192, 255);
            defaultColors[19] = Color.FromRgb(255, 192, 255);

            sequentialColorsB = new Color[SequentialColorCount];
            for (int i = 0; i < SequentialColorCount; ++i)
                sequentialColorsB[i] = GetColorFromRegColorString(regKey, string.Format("Template Sequential B {0}", (i + 1)), defaultColors[i]);

            if (regKey != null)
                regKey.Close();

            // find the enabled value
            sequentialColorCount = SequentialColorCount;
            // Backgrounds default to white only in slots 0 to 4. Without a B value, a black
            // foreground therefore ends the list only at slots 1 to 4; later slots need an
            // explicit white B value.
            for (int i = 1; i < SequentialColorCount; ++i)
            {
                if (sequentialColors[i] == Colors.Black && sequentialColorsB[i] == Colors.White)
                {
                    sequentialColorCount = i;
                    break;
                }
            }
        }

        /// <summary>
        /// Five colors repeated four times fill 20 slots; the array length follows
        /// NestedColorCount.
        /// </summary>
        private static void GetDefaultColors(out Color[] defaultColors)
        {
            defaultColors = new Color[NestedColorCount];
            defaultColors[0] = Colors.Green;
            defaultColors[1] = Colors.Purple;
            defaultColors[2] = Color.FromRgb(192, 0, 0);
            defaultColors[3] = Colors.Olive;
            defaultColors[4] = Color.FromRgb(255, 128, 128);
            defaultColors[5] = Colors.Green;
            defaultColors[6] = Colors.Purple;
            defaultColors[7] = Color.FromRgb(192, 0, 0);
            defaultColors[8] = Colors.Olive;
            defaultColors[9] = Color.FromRgb(255, 128, 128);
            defaultColors[10] = Colors.Green;
            defaultColors[11] = Colors.Purple;
            defaultColors[12] = Color.FromRgb(192, 0, 0);
            defaultColors[13] = Colors.Olive;
            defaultColors[14] = Color.FromRgb(255, 128, 128);
            defaultColors[15] = Colors.Green;
            defaultColors[16] = Colors.Purple;
            defaultColors[17] = Color.FromRgb(192, 0, 0);
            defaultColors[18] = Colors.Olive;
            defaultColors[19] = Color.FromRgb(255, 128, 128);
        }

        /// <summary>
        /// Accepts only a string of exactly three comma-separated parts, each parsing as a byte
        /// from 0 to 255. byte.TryParse allows whitespace around a part, so "255, 128, 0" works. A
        /// missing key or value, "256,0,0" or four parts returns defaultColor.
        /// </summary>
        private static Color GetColorFromRegColorString(Microsoft.Win32.RegistryKey key, string value, Color defaultColor)
        {
            if (key != null)
            {
                object objColor = key.GetValue(value);
                if (objColor != null && objColor is string)
                {
                    string[] rgb = objColor.ToString().Split(',');
                    if (rgb.Length == 3)
                    {
                        byte[] bytes = new byte[3];
                        byte result = 0;
                        int i;
                        // The loop stops at the first part that fails to parse, so i reaches 3
                        // only when all three parts parsed.
                        for (i = 0; i < 3 && byte.TryParse(rgb[i], out result); ++i)
                        {
                            bytes[i] = result;
                        }

                        if (i == 3)
                            return Color.FromRgb(bytes[0], bytes[1], bytes[2]);
                    }
                }
            }

            return defaultColor;
        }
    }

    /// <summary>
    /// Carries the bookmark name into FindOutlineNodeVisitor and brings the matching node back. Use
    /// a new instance for each search, because a found node is never cleared.
    /// </summary>
    public class FindOutlineNodeState
    {
        internal FindOutlineNodeState(string bookmarkName)
        {
            BookmarkName = bookmarkName;
        }

        internal string BookmarkName { get; private set; }
        internal OutlineNode FoundOutlineNode { get; set; }
    }
}
