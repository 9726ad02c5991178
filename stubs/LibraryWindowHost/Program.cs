// Stand-in for the EvmeDex library window (the host program is not rebuilt here). It does the
// window's part of the context-menu protocol and no more: it creates the plug-in, hands it the
// host application object with a selection made from the files, folders and URLs on the command line,
// builds the "Upload" submenu, prints it, and runs the entry named on the command line. A file may be
// followed by its switches, as "Letter.docx /x"; a URL is handed on as it is.
//
//   LibraryWindowHost.exe "<menu entry>" [file, folder or URL ...]
using System;
using System.Linq;
using System.Reflection;
using EvmeDex.Host;
using EvmeDex.UploadPlugin;

namespace LibraryWindowHost
{
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: LibraryWindowHost.exe \"<menu entry>\" [file, folder or URL ...]");
                return 2;
            }

            var host = new LibraryWindowApplication();
            foreach (string path in args.Skip(1))
                host.Selection.Add(ManagedLibraryEntity.FromPath(path));

            var plugin = new HDPlugin();
            // Where the plug-in keeps the host's application object (instead of creating it by CLSID).
            typeof(HDPlugin).GetField("_evmeDexApplication", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, host);

            plugin.ContextInitialize();
            // Called by reflection: its LibraryEntity parameter builds on embedded interop types,
            // which only the plug-in assembly itself can name.
            object caretEntry = host.Selection.FirstOrDefault() ?? new ManagedLibraryEntity("Library", null, null);
            object[] titleArgs = { string.Empty, caretEntry, null, 0, true, false, false };
            typeof(HDPlugin).GetMethod("ContextGetMenuTitle").Invoke(plugin, titleArgs);
            string title = (string)titleArgs[2];
            int position = (int)titleArgs[3];
            if (title == null)
            {
                Console.WriteLine("(no Upload menu: nothing is selected)");
                return 1;
            }
            Console.WriteLine("{0} (position {1})", title, position);

            const int firstCommandId = 100;
            int commandId = -1;
            bool callAgain = true;
            for (int i = 0; callAgain; i++)
            {
                string text = null;
                bool entryEnabled = false;
                callAgain = false;
                plugin.ContextGetMenuEntry(i, ref text, ref entryEnabled, ref callAgain, firstCommandId + i);
                if (!callAgain)
                    break;
                Console.WriteLine("  {0}{1}", text, entryEnabled ? string.Empty : " (disabled)");
                if (text == args[0])
                    commandId = firstCommandId + i;
            }

            if (commandId == -1)
            {
                Console.Error.WriteLine("No menu entry \"{0}\".", args[0]);
                return 1;
            }
            try
            {
                plugin.ContextCommand(commandId);
            }
            catch (Exception e)
            {
                // What a COM call hands back to the library window as a failed HRESULT.
                Console.Error.WriteLine("ContextCommand failed: " + e.Message);
                return 1;
            }
            return 0;
        }
    }
}
