using System;

namespace EvmeDex.UploadPlugin.Model
{
    /// <summary>
    /// A template (or file) selected in the library window. Two entries are equal when their
    /// file paths are, ignoring case.
    /// </summary>
    public class LibraryEntry : IEquatable<LibraryEntry>
    {
        public LibraryEntry(string filePath, string title, string description, string hdLibraryPath, string commandLineSwitches)
        {
            FilePath = filePath;
            Title = title;
            Description = description;
            HDLibraryPath = hdLibraryPath;
            CommandLineSwitches = commandLineSwitches;
        }

        public string FilePath { get; private set; }
        public string Title { get; private set; }
        public string Description { get; private set; }

        /// <summary>The library folders holding the entry, several joined with "|".</summary>
        public string HDLibraryPath { get; set; }
        public string CommandLineSwitches { get; private set; }

        public bool Equals(LibraryEntry other)
        {
            return other != null && string.Equals(FilePath, other.FilePath, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as LibraryEntry);
        }

        public override int GetHashCode()
        {
            return FilePath == null ? 0 : FilePath.ToLowerInvariant().GetHashCode();
        }
    }
}
