/*
 * Test support for the upload plug-in. A collection fixture points Mono's machine registry at a
 * throwaway folder. A base class gives each test its own folder and clears the plug-in's per-user
 * registry keys, then restores the user's values afterwards. LibraryWindow makes the plug-in's
 * context-menu calls the way the host does, and Dialogs answers modal forms from a timer so that
 * commands which open dialogs finish without a user. Tests run one at a time because they share
 * the registry, the plug-in's static application field and the static Dialogs state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EvmeDex.Host;
using EvmeDex.UploadPlugin;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EvmeDex.UploadPlugin.Tests
{
    /// <summary>
    /// Mono keeps HKLM under MONO_REGISTRY_PATH: a folder of this run, removed when the tests end.
    /// </summary>
    [CollectionDefinition("Plugin")]
    public sealed class MachineRegistry : ICollectionFixture<MachineRegistry>, IDisposable
    {
        /// <summary>
        /// The Guid keeps each run's machine registry apart from other runs.
        /// </summary>
        private readonly string _path = Path.Combine(Path.GetTempPath(), "EvmeDexUploadTests-" + Guid.NewGuid().ToString("N"));

        public MachineRegistry()
        {
            // Set in the fixture's constructor, so the variable is in place before the
            // collection's tests write machine keys.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", _path);
        }

        public void Dispose()
        {
            // The recursive delete removes every machine key the tests created.
            Directory.Delete(_path, true);
        }
    }

    /// <summary>
    /// Each test gets its own folder, no saved sites or sizes, and the Silverlight 5 SDK key as
    /// its installer writes it. Mono keeps HKCU under ~/.mono/registry, where the plug-in's own
    /// keys are cleared and the user's values put back after each test.
    /// </summary>
    [Collection("Plugin")]
    public abstract class PluginTest : IDisposable
    {
        internal const string SitesKey = @"Software\EvmeDex\EvmeDex\UploadLocations";
        internal const string SdkKey = @"SOFTWARE\Microsoft\Microsoft SDKs\Silverlight\v5.0";
        /// <summary>
        /// Only these two user keys are cleared and restored; other keys under the parent are left
        /// as they are.
        /// </summary>
        private static readonly string[] UserKeys = { SitesKey, @"Software\EvmeDex\EvmeDex\UploadPlugin" };

        protected readonly string Dir = Path.Combine(Path.GetTempPath(), "EvmeDexUploadTest-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Field initializers run before the constructor body, so the user's values are captured
        /// before ClearUserKeys wipes them. An absent key gives a null entry, and Dispose then does
        /// not recreate that key.
        /// </summary>
        private readonly Dictionary<string, object>[] _userValues = UserKeys.Select(UserValues).ToArray();
        /// <summary>
        /// Dispose uses this to remove the parent key only when it did not exist before the test.
        /// </summary>
        private readonly bool _userHadEvmeDexKey = Registry.CurrentUser.OpenSubKey(@"Software\EvmeDex") != null;

        protected PluginTest()
        {
            Directory.CreateDirectory(Dir);
            // Each test starts with no saved sites and no plug-in settings.
            ClearUserKeys();
            // CreateSubKey also opens the key when it already exists, and Close releases the
            // handle at once.
            Registry.LocalMachine.CreateSubKey(SdkKey).Close();
        }

        public virtual void Dispose()
        {
            // Clearing first keeps values written by the test from mixing with the restored ones.
            ClearUserKeys();
            for (int i = 0; i < UserKeys.Length; i++)
                if (_userValues[i] != null)
                    using (var key = Registry.CurrentUser.CreateSubKey(UserKeys[i]))
                        foreach (var value in _userValues[i])
                            key.SetValue(value.Key, value.Value);
            // Passing false stops DeleteSubKeyTree from throwing when the key is already gone.
            if (!_userHadEvmeDexKey)
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\EvmeDex", false);
            Directory.Delete(Dir, true);
        }

        private static void ClearUserKeys()
        {
            foreach (string key in UserKeys)
                Registry.CurrentUser.DeleteSubKeyTree(key, false);
        }

        protected string WriteFile(string relativePath, string content = "x")
        {
            string path = Path.Combine(Dir, relativePath);
            // Nested paths get their folders created first; for example "a/b.txt" creates Dir/a.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
            return path;
        }

        protected static void SetSites(params string[] nameThenUrl)
        {
            // Arguments come in name/url pairs; SetSites("Home", "url") writes a value named Home
            // holding "url".
            using (var key = Registry.CurrentUser.CreateSubKey(SitesKey))
                for (int i = 0; i < nameThenUrl.Length; i += 2)
                    key.SetValue(nameThenUrl[i], nameThenUrl[i + 1]);
        }

        /// <summary>The values of an HKCU key, or null when there is no such key.</summary>
        protected static Dictionary<string, object> UserValues(string name)
        {
            using (var key = Registry.CurrentUser.OpenSubKey(name))
                return key?.GetValueNames().ToDictionary(n => n, n => key.GetValue(n));
        }

        internal static T Field<T>(object target, string name)
        {
            // Passing a Type reads one of its static fields with a null target; passing an object
            // reads from that object's runtime type.
            var type = target as Type ?? target.GetType();
            return (T)type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static)
                .GetValue(target is Type ? null : target);
        }
    }

    /// <summary>
    /// The library window's part: hands HDPlugin the host stand-in with a selection, builds the
    /// Upload submenu (command ids 100, 101, ...) and runs a command.
    /// </summary>
    internal class LibraryWindow
    {
        public readonly LibraryWindowApplication Host = new LibraryWindowApplication();
        public readonly HDPlugin Plugin = new HDPlugin();
        public string Title;
        public int Position;
        public bool SeparatorBefore, SeparatorAfter;
        public readonly List<string> Entries = new List<string>();
        public readonly List<bool> Enabled = new List<bool>();

        public LibraryWindow Select(params ManagedLibraryEntity[] entities)
        {
            Host.Selection.AddRange(entities);
            return this;
        }

        public LibraryWindow OpenMenu()
        {
            // The host is injected into the plug-in's private static field before
            // ContextInitialize, so the plug-in sees this window's selection.
            typeof(HDPlugin).GetField("_evmeDexApplication", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Host);
            Plugin.ContextInitialize();
            // The array carries the by-ref arguments, and Invoke writes the outputs back into it,
            // which is why args is read afterwards. With nothing selected, a placeholder "Library"
            // entity stands in for the clicked item.
            object[] args = { string.Empty, Host.Selection.FirstOrDefault() ?? new ManagedLibraryEntity("Library", null, null), null, 0, true, false, false };
            typeof(HDPlugin).GetMethod("ContextGetMenuTitle").Invoke(Plugin, args);
            Title = (string)args[2];
            Position = (int)args[3];
            SeparatorBefore = (bool)args[5];
            SeparatorAfter = (bool)args[6];
            bool callAgain = true;
            // Entries are requested as 0, 1, 2 and so on until the plug-in clears callAgain. The
            // call that clears it adds no entry, and entry i is given command id 100 + i.
            for (int i = 0; callAgain; i++)
            {
                string text = null;
                bool enabled = false;
                Plugin.ContextGetMenuEntry(i, ref text, ref enabled, ref callAgain, 100 + i);
                if (callAgain)
                {
                    Entries.Add(text);
                    Enabled.Add(enabled);
                }
            }
            return this;
        }

        /// <summary>Clicks the entry; gives the titles/messages of the dialogs it opened.</summary>
        public List<string> Click(string entry, Action<Form> answer = null)
        {
            // The entry's index maps back to its command id; for example, the second entry runs
            // command 101.
            return Dialogs.Run(() => Plugin.ContextCommand(100 + Entries.IndexOf(entry)), answer);
        }
    }

    /// <summary>
    /// Runs code that opens modal dialogs: a WinForms timer hands each new modal form to the
    /// innermost answer (default: cancel it), so nothing waits for a user.
    /// </summary>
    internal static class Dialogs
    {
        /// <summary>
        /// Nested Run calls each push their own answer, and the innermost one handles new dialogs.
        /// </summary>
        private static readonly Stack<Action<Form>> Answers = new Stack<Action<Form>>();
        /// <summary>
        /// Forms are remembered so that a dialog still open on later ticks is answered only once.
        /// </summary>
        private static readonly HashSet<Form> Seen = new HashSet<Form>();

        public static List<string> Run(Action action, Action<Form> answer = null)
        {
            var shown = new List<string>();
            // The answer records the dialog's description first. The default answer sets
            // DialogResult to Cancel, which closes a modal form.
            Answers.Push(form =>
            {
                shown.Add(Describe(form));
                (answer ?? (f => f.DialogResult = DialogResult.Cancel))(form);
            });
            // The depth is recorded after the push, so a timer acts only while its own Run is the
            // innermost one and never takes a nested run's dialog.
            int depth = Answers.Count;
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    if (Answers.Count != depth)
                        return;
                    // Picks the first visible modal form that has not been answered yet.
                    var form = System.Windows.Forms.Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible && !Seen.Contains(f));
                    if (form == null)
                        return;
                    Seen.Add(form);
                    Answers.Peek()(form);
                };
                timer.Start();
                try
                {
                    // A WinForms timer ticks through the message loop, which a modal dialog keeps
                    // running, so Tick can answer the dialog while action is blocked in it.
                    action();
                }
                finally
                {
                    // Popping in finally keeps a throwing action from leaving its answer for later
                    // runs.
                    Answers.Pop();
                }
            }
            return shown;
        }

        /// <summary>A message box's text, or the dialog's type name.</summary>
        public static string Describe(Form form)
        {
            // A message box is recognised by its private msgbox_text field; any other form is
            // described by its type name.
            var text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            return text != null ? (string)text.GetValue(form) : form.GetType().Name;
        }

        /// <summary>Clicks the named button of a message box.</summary>
        public static void Press(Form messageBox, string button)
        {
            // "&" is stripped, so a button labelled "&Yes" matches "Yes"; null slots in the array
            // are skipped.
            PluginTest.Field<Button[]>(messageBox, "buttons").First(b => b != null && b.Text.Replace("&", "") == button).PerformClick();
        }

        public static void Click(Form form, string buttonField)
        {
            // buttonField names the private field that holds the button to click.
            PluginTest.Field<Button>(form, buttonField).PerformClick();
        }
    }
}
