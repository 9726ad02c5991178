// Stand-in for the EvmeDex library window (the host program is not rebuilt here): an application
// object whose selection is a list of managed library entities made from folders and files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace EvmeDex.Host
{
    public class LibraryWindowApplication : Application
    {
        public LibraryWindowApplication()
        {
            Selection = new List<ManagedLibraryEntity>();
            Plugins = new LibraryWindowPlugins();
        }

        /// <summary>The library items selected in the window, in order.</summary>
        public List<ManagedLibraryEntity> Selection { get; private set; }

        /// <summary>No window exists here.</summary>
        public int Hwnd { get { return 0; } }

        public Plugins Plugins { get; private set; }

        /// <summary>Gives object[] of the selected entities, or null when nothing is selected.</summary>
        public void _GetSelectedLibraryItems(ref object selectedItems)
        {
            selectedItems = Selection.Count == 0 ? null : Selection.Cast<object>().ToArray();
        }
    }

    public class LibraryWindowPlugins : Plugins
    {
        public readonly Dictionary<string, string> Registered = new Dictionary<string, string>();

        public void Register(string clsid, string name, int position, int flags)
        {
            Registered[clsid] = name;
        }

        public void Unregister(string clsid)
        {
            Registered.Remove(clsid);
        }
    }

    /// <summary>
    /// A library folder (its children are the folder's subfolders and files) or a template entry.
    /// </summary>
    public class ManagedLibraryEntity : LibraryEntity
    {
        private readonly List<ManagedLibraryEntity> _children = new List<ManagedLibraryEntity>();
        private readonly ManagedLibraryEntity _parent;
        private readonly string _file;

        /// <summary>
        /// templatePath is a file, which switches may follow (" /x"), a URL, or null for a folder.
        /// The window gives a file in its Windows form, where '/' only starts a switch, and a URL
        /// as it is. With no title, the entry is titled by its file name without extension.
        /// </summary>
        public ManagedLibraryEntity(string title, string templatePath, ManagedLibraryEntity parent)
        {
            Description = string.Empty;
            TemplatePath = _file = templatePath;
            if (templatePath != null && !templatePath.Contains("://"))
            {
                string file = templatePath.Split(new[] { " /" }, 2, StringSplitOptions.None)[0];
                _file = Path.GetFullPath(file);
                TemplatePath = "C:" + _file.Replace('/', '\\') + templatePath.Substring(file.Length);
            }
            Title = title ?? Path.GetFileNameWithoutExtension(_file);
            _parent = parent;
            if (parent != null)
                parent._children.Add(this);
        }

        /// <summary>
        /// A folder on disk becomes a library folder titled by its name; a file becomes a
        /// template entry titled by its name without extension. A component file beside a
        /// template of the same name is part of that template, not an entry.
        /// </summary>
        public static ManagedLibraryEntity FromPath(string path, ManagedLibraryEntity parent = null)
        {
            if (!Directory.Exists(path))
                return new ManagedLibraryEntity(null, path, parent);

            var folder = new ManagedLibraryEntity(new DirectoryInfo(path).Name, null, parent);
            var files = Directory.GetFiles(path).OrderBy(p => p).Where(p => Path.GetExtension(p).ToLowerInvariant() != ".cmp" ||
                !new[] { ".docx", ".dotx", ".rtf" }.Any(e => File.Exists(Path.ChangeExtension(p, e))));
            foreach (var child in Directory.GetDirectories(path).OrderBy(p => p).Concat(files))
                FromPath(child, folder);
            return folder;
        }

        public bool isFolder { get { return TemplatePath == null; } }
        public int Count { get { return _children.Count; } }
        public string Title { get; set; }
        public string Description { get; set; }
        public string TemplatePath { get; set; }
        public LibraryEntity Parent { get { return _parent; } }

        /// <summary>The file itself, without any command-line switches, or the URL.</summary>
        public string TemplateFullPath
        {
            get { return _file; }
        }

        public LibraryEntity Item(int index)
        {
            return _children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return _children.GetEnumerator();
        }
    }
}
