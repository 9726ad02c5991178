/*
 * Keeps the upload locations shown in the context menu as string values under one current-user
 * registry key. Each value name is a site name and its data is the site's URL or folder. Every
 * read of Entries builds a fresh list: sorted sites, then a separator, Save Locally, a separator
 * and Edit Upload Sites. AddEntry, DeleteEntry and ModifyEntry change the list in memory, re-sort
 * it and rewrite the whole key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Win32;

namespace EvmeDex.UploadPlugin
{
    [Serializable]
    class ContextMenuList : IEnumerable<ContextMenuEntry>
    {
        private List<ContextMenuEntry> _contextMenuEntries;
        private string _EvmeDexUploadLocations = @"Software\EvmeDex\EvmeDex\UploadLocations";

        private ContextMenuList()
        {
            _contextMenuEntries = new List<ContextMenuEntry>();
            GetContextMenuEntries();
        }

        /// <summary>
        /// Get a sorted <see cref="ContextMenuEntry"/>List
        /// </summary>
        public static ContextMenuList Entries
        {
            get
            {
                // Each read loads a new, independent list from the registry, so changes made
                // through one list are seen by another only once saved and Entries is read again.
                return new ContextMenuList();
            }
        }

        #region IEnumerable<ContextMenuEntry> Members

        public IEnumerator<ContextMenuEntry> GetEnumerator()
        {
            return _contextMenuEntries.GetEnumerator();  
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();  
        }

        #endregion

        public ContextMenuEntry this[int index]
        {
            get
            {
                // Out-of-range indexes, negatives included, give null instead of throwing.
                if (index < _contextMenuEntries.Count && index >= 0)
                    return _contextMenuEntries[index];
                return null;
            }
        }

        /// <summary>
        /// Number of <see cref="ContextMenuEntry"/>ies in the list.
        /// </summary>
        public int Count
        {
            get { return _contextMenuEntries.Count; }
        }

        private void GetContextMenuEntries()
        {
            string name, url;
            bool enabled;
            int commandId;
            
            RegistryKey regSubKey = Registry.CurrentUser.OpenSubKey(_EvmeDexUploadLocations);
            // The key is created when missing, so a first run starts with no sites.
            if (regSubKey == null)
                regSubKey = Registry.CurrentUser.CreateSubKey(_EvmeDexUploadLocations);

            foreach (string valueName in regSubKey.GetValueNames())
            {
                try
                {
                    // Values that are not strings give null through the as cast and are skipped;
                    // each string value becomes an enabled site.
                    url = regSubKey.GetValue(valueName) as string;

                    if (url != null)
                    {
                        commandId = 0;
                        enabled = true;
                        _contextMenuEntries.Add(new ContextMenuEntry(valueName, url, enabled, commandId));
                    }
                }
                catch
                {
                    // do not allow a read error to blow up the extension. Just ignore the value.
                }
            }
            regSubKey.Close();
            // The separator closing the site block is added only when a site was read; with none
            // the list is Save Locally, its separator and Edit, the three-entry case AddEntry
            // checks for.
            if (_contextMenuEntries.Count > 0)
                AddSeparator();

            name = "Save Locally";
            url = string.Empty;
            commandId = 0;
            enabled = true;

            ContextMenuEntry cme = new ContextMenuEntry(name, url, enabled, commandId);
            // The fixed items have empty URLs, so HasUrl is false and SaveContextMenuEntries never
            // writes them.
            cme.IsSaveLocallyEntry = true;
            _contextMenuEntries.Add(cme);
            AddSeparator();

            name = "Edit Upload Sites...";
            url = string.Empty;
            commandId = 0;
            enabled = true;
            cme = new ContextMenuEntry(name, url, enabled, commandId);
            cme.IsEditSitesEntry = true;
            _contextMenuEntries.Add(cme);
            Sort();
        }

        private void AddSeparator(int index = -1)
        {
            // Separators are disabled entries named "-" with command ID -1, and Sort and AddEntry
            // find the end of the site block by that name. The default index -1 appends; any other
            // index inserts there.
            bool enabled = false;
            int commandId = -1;
            string name = "-";
            string url = string.Empty;
            if (index == -1)
            {

                _contextMenuEntries.Add(new ContextMenuEntry(name, url, enabled, commandId));
            }
            else
            {

                _contextMenuEntries.Insert(index, new ContextMenuEntry(name, url, enabled, commandId));
            }
        }

        internal void SaveContextMenuEntries()
        {
            RegistryKey regSubKey = Registry.CurrentUser.CreateSubKey(_EvmeDexUploadLocations);
            // Every value is deleted before the sites are written back, so renamed or removed
            // sites leave the registry; when two entries share a name, the later URL is kept.
            string[] valueNames = regSubKey.GetValueNames();
            foreach (string valueName in valueNames)
            {
                regSubKey.DeleteValue(valueName);
            }
            foreach (ContextMenuEntry cme in _contextMenuEntries)
            {
                if (cme.HasUrl)
                    regSubKey.SetValue(cme.SiteName, cme.Url, RegistryValueKind.String);
            }
            regSubKey.Close();
        }

        /// <summary>
        /// Adds a context menu entry and sorts the list 
        /// </summary>
        /// <returns>the added entry</returns>
        internal ContextMenuEntry AddEntry(string siteName, string url, out int selectedIndex)
        {
            ContextMenuEntry entry = new ContextMenuEntry();
            entry.SiteName = siteName;
            entry.Url = url;
            entry.IsEnabled = true;
            // With only the three fixed entries, no site separator exists yet; inserting one at 0
            // keeps the new site ahead of the fixed items.
            if (_contextMenuEntries.Count == 3) // then there's just Save Locally, its separator and Edit, and we need a separator
                AddSeparator(0);
            // The entry goes just before the first separator, the end of the site block, and Sort
            // moves it into place. Example: A, C, -, Save Locally, -, Edit plus B inserts at 2,
            // sorts to A, B, C, and selectedIndex is 1.
            int position = -1;
            for (int i = 0; i < _contextMenuEntries.Count; i++)
            {
                if (_contextMenuEntries[i].SiteName == "-")
                {
                    position = i;
                    break;
                }
            }
            if (position == -1) // then there were NO directory entries
                position = 0;
            _contextMenuEntries.Insert(position, entry);
            Sort();
            int selected = -1;
            // The entry is found again by UniqueId, since site names need not be unique.
            for (int i = 0; i < _contextMenuEntries.Count; i++)
            {
                if (_contextMenuEntries[i].UniqueId == entry.UniqueId)
                {
                    selected = i;
                    break;
                }
            }
            if (selected == -1)
                selected = 0;
            selectedIndex = selected;
            SaveContextMenuEntries();
            return entry;
        }

        internal void DeleteEntry(int index)
        {
            _contextMenuEntries.RemoveAt(index);
            // Sites sit at the front, so if a separator now leads after removing index 0, the last
            // site is gone and the separator goes too: A, -, Save Locally, -, Edit becomes Save
            // Locally, -, Edit.
            if (index == 0)
            {
                if (this[0].SiteName == "-")
                {
                    _contextMenuEntries.RemoveAt(0);
                }
            }
            Sort();
            SaveContextMenuEntries();
        }

        internal void ModifyEntry(int index, string siteName, string url, out int newIndex)
        {
            // The entry is changed in place, keeping its UniqueId, which tracks where Sort moves
            // it; newIndex stays the input index if not found.
            newIndex = index;
            ContextMenuEntry entry = _contextMenuEntries[index];
            var uniqueId = entry.UniqueId;
            entry.SiteName = siteName;
            entry.Url = url;
            Sort();
            for (int i = 0; i < _contextMenuEntries.Count; i++)
            {
                if (_contextMenuEntries[i].UniqueId == uniqueId)
                {
                    newIndex = i;
                    break;
                }
            }
            SaveContextMenuEntries();
        }

        private void Sort()
        {
            // Only the range before the first separator is sorted, with
            // ContextMenuEntry.CompareTo, so the fixed items keep their places; with no separator
            // nothing moves.
            int position = -1;
            for (int i = 0; i < _contextMenuEntries.Count; i++)
            {
                if (_contextMenuEntries[i].SiteName == "-")
                {
                    position = i;
                    break;
                }
            }
            if (position != -1)
            {
                List<ContextMenuEntry> sites = _contextMenuEntries.GetRange(0, position);
                sites.Sort();
                _contextMenuEntries.RemoveRange(0, position);
                _contextMenuEntries.InsertRange(0, sites);
            }
        }
    }
}
