using System;
using Microsoft.Win32;

namespace EvmeDex.UploadPlugin
{
    /// <summary>
    /// An entry with an empty Url is a separator or one of the fixed "Save Locally" / "Edit Upload
    /// Sites..." items; only entries with a Url are written back to the registry.
    /// </summary>
    [Serializable]
    class ContextMenuEntry : IEquatable<ContextMenuEntry>, IComparable<ContextMenuEntry>
    {
        internal ContextMenuEntry()
        {
            // UniqueId lets callers find the same entry again after sorting or renaming, since
            // Equals compares only SiteName.
            UniqueId = Guid.NewGuid();
        }

        /// <param name="name">name in menu context</param>
        /// <param name="url">url or directory name</param>
        /// <param name="isEnabled">is the menu item enabled</param>
        /// <param name="commandId">command ID of context menu</param>
        internal ContextMenuEntry(string name, string url, bool isEnabled, int commandId) : this()
        {
            SiteName = name;
            IsEnabled = isEnabled;
            CommandId = commandId;
            Url = url;
            IsSaveLocallyEntry = false;
            IsEditSitesEntry = false;
        }

        internal string SiteName { get; set; }

        /// <value>a Url or directory name</value>
        internal string Url { get; set; }
        internal bool IsEnabled { get; set; }
        internal int CommandId { get; set; }

        internal bool IsEditSitesEntry { get; set; }

        internal bool IsSaveLocallyEntry { get; set; }

        internal Guid UniqueId { get; private set; }

        /// <summary>
        /// returns true if the url or directory property is not null or an empty string
        /// </summary>
        internal bool HasUrl
        {
            get { return !String.IsNullOrEmpty(Url); }
        }

        #region IEquatable<ContextMenuEntry> Members

        /// <param name="other">a ContextMenuEntry</param>
        /// <returns>true if equal, false if not</returns>
        public bool Equals(ContextMenuEntry other)
        {
            // Equality is by SiteName alone, so two sites with the same name compare equal
            // whatever their Url.
            if (SiteName == other.SiteName)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        ///  Returns the Name if it's not a separator, else an empty string
        /// </summary>
        public override string ToString()
        {
            if (HasUrl)
                return SiteName;
            return string.Empty;
        }

        /// <summary>
        /// Entries with a Url sort first, by name; entries without one sort after them, also by
        /// name.
        /// </summary>
        public int CompareTo(ContextMenuEntry other)
        {
            if (HasUrl)
            {
                if (other.HasUrl)
                    return SiteName.CompareTo(other.SiteName);
                return -1;
            }
            else
            {
                if (other.HasUrl)
                    return 1;
                return SiteName.CompareTo(other.SiteName);
            }
        }
        #endregion
    }
}
