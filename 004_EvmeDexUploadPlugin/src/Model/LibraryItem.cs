using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using EvmeDex.UploadPlugin.Model.Interfaces;

namespace EvmeDex.UploadPlugin.Model
{
    /// <summary>
    /// One selected library item. A template (hdpkg) is prepared into a package in the temporary
    /// package folder: a zip holding the template, its component file and the files the component
    /// file requires, and an XML manifest listing them.
    /// </summary>
    /// <remarks>
    /// The component file (.cmp beside the template) is read as "Name=Value" lines:
    /// ServerEnabled=true, UseCustomInterview=true, TemplateId=..., Version=1, and one
    /// RequiredFile=... line per required file (relative to the template's folder).
    /// </remarks>
    [Serializable]
    public class LibraryItem : ILibraryItem
    {
        /// <summary>The newest component file version this plug-in can package.</summary>
        private const int SupportedComponentFileVersion = 1;

        private readonly List<string> _errors = new List<string>();

        public LibraryItem(UploadItemType type, string path, string title, string description, string hdLibraryPath, string temporaryPackagePath, string commandLineSwitches)
        {
            UploadItemType = type;
            FileName = path;
            Title = title;
            Description = description;
            HDLibraryPath = hdLibraryPath;
            CommandLineSwitches = commandLineSwitches;
            PackageFileName = Path.Combine(temporaryPackagePath, Path.GetFileNameWithoutExtension(path) + ".hdpkg");
            PackageManifestXmlFileName = Path.ChangeExtension(PackageFileName, ".xml");
            RequiredFiles = new List<string>();
            OtherItemsWithSameTemplateId = new List<ILibraryItem>();
            TemplateId = string.Empty;
        }

        public UploadItemType UploadItemType { get; private set; }
        public string Title { get; private set; }
        public string Description { get; private set; }
        public string FileName { get; private set; }
        public string HDLibraryPath { get; private set; }
        public string CommandLineSwitches { get; private set; }
        public string PackageFileName { get; private set; }
        public string PackageManifestXmlFileName { get; private set; }
        public List<string> RequiredFiles { get; private set; }
        public bool ServerIsEnabled { get; private set; }
        public bool VersionIncompatible { get; private set; }
        public bool UseInterviewComputation { get; private set; }
        public string TemplateId { get; private set; }
        public List<ILibraryItem> OtherItemsWithSameTemplateId { get; private set; }

        public void AddErrorString(string errorString)
        {
            _errors.Add(errorString);
        }

        public void ClearErrors()
        {
            _errors.Clear();
        }

        public string Error
        {
            get { return string.Join(Environment.NewLine, _errors); }
        }

        public string this[string columnName]
        {
            get { return Error; }
        }

        /// <summary>
        /// Makes the package and manifest of a template, or checks that a file exists. Returns
        /// false, with the reason in Error, when the item cannot be uploaded.
        /// </summary>
        internal bool Prepare()
        {
            if (UploadItemType == UploadItemType.File)
            {
                if (!System.IO.File.Exists(FileName))
                {
                    AddErrorString(string.Format("Error: the file \"{0}\" cannot be found.", FileName));
                    return false;
                }
                RequiredFiles.Add(FileName);
                return true;
            }
            if (UploadItemType != UploadItemType.hdpkg)
                return true;

            try
            {
                string componentFile = Path.ChangeExtension(FileName, ".cmp");
                var files = new List<string> { Path.GetFullPath(FileName) };
                if (!files.Contains(Path.GetFullPath(componentFile)))
                    files.Add(Path.GetFullPath(componentFile));

                string folder = Path.GetDirectoryName(files[0]);
                int version = 1;
                foreach (string line in System.IO.File.ReadAllLines(componentFile))
                {
                    int equals = line.IndexOf('=');
                    if (equals == -1)
                        continue;
                    string name = line.Substring(0, equals).Trim();
                    string value = line.Substring(equals + 1).Trim();
                    if (name == "ServerEnabled")
                        ServerIsEnabled = value.Equals("true", StringComparison.OrdinalIgnoreCase);
                    else if (name == "UseCustomInterview")
                        UseInterviewComputation = value.Equals("true", StringComparison.OrdinalIgnoreCase);
                    else if (name == "TemplateId")
                        TemplateId = value;
                    else if (name == "Version")
                        int.TryParse(value, out version);
                    else if (name == "RequiredFile")
                        files.Add(Path.GetFullPath(Path.Combine(folder, value)));
                }

                if (version > SupportedComponentFileVersion)
                {
                    VersionIncompatible = true;
                    AddErrorString(string.Format("Error: the component file \"{0}\" was saved by a newer version of EvmeDex and cannot be uploaded.", componentFile));
                    return false;
                }
                foreach (string file in files.Where(f => !System.IO.File.Exists(f)))
                {
                    AddErrorString(string.Format("Error: the required file \"{0}\" cannot be found.", file));
                }
                // An interview (a component file alone) without the custom interview preference is
                // not packaged; the upload window names that preference.
                if (_errors.Count > 0 || (string.Equals(componentFile, FileName, StringComparison.OrdinalIgnoreCase) && !UseInterviewComputation))
                    return false;

                // Two selected templates of the same name each get their own package.
                for (int i = 2; System.IO.File.Exists(PackageFileName); i++)
                {
                    PackageFileName = Path.Combine(Path.GetDirectoryName(PackageFileName), Path.GetFileNameWithoutExtension(FileName) + "_" + i + ".hdpkg");
                    PackageManifestXmlFileName = Path.ChangeExtension(PackageFileName, ".xml");
                }

                using (ZipArchive package = ZipFile.Open(PackageFileName, ZipArchiveMode.Create))
                {
                    foreach (string file in files)
                        package.CreateEntryFromFile(file, EntryName(folder, file));
                }

                new XDocument(new XElement("PackageManifest",
                    new XElement("Title", Title),
                    new XElement("Description", Description ?? string.Empty),
                    new XElement("TemplateId", TemplateId),
                    new XElement("CommandLineSwitches", CommandLineSwitches ?? string.Empty),
                    (HDLibraryPath ?? string.Empty).Split('|').Select(p => new XElement("LibraryPath", p)),
                    files.Select(f => new XElement("File", EntryName(folder, f))))).Save(PackageManifestXmlFileName);

                RequiredFiles.AddRange(files);
                return true;
            }
            catch (Exception e)
            {
                AddErrorString(string.Format("Error: the template \"{0}\" could not be packaged: {1}", FileName, e.Message));
                return false;
            }
        }

        /// <summary>The file's path inside the package: relative to the template's folder.</summary>
        private static string EntryName(string folder, string file)
        {
            return file.StartsWith(folder + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase)
                ? file.Substring(folder.Length + 1).Replace('\\', '/')
                : Path.GetFileName(file);
        }
    }
}
