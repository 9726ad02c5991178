using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EvmeDex.UploadPlugin.Model.Interfaces;

namespace EvmeDex.UploadPlugin.Model
{
    /// <summary>
    /// The items of one upload command and the temporary folder their packages are made in. It is
    /// copied into the upload window's AppDomain.
    /// </summary>
    [Serializable]
    public class LibraryItemCollection : ILibraryItemCollection
    {
        public LibraryItemCollection()
        {
            Items = new List<ILibraryItem>();
            UploadUrl = string.Empty;
            UploadSiteName = string.Empty;
            TemporaryPackagePath = Path.Combine(Path.GetTempPath(), "EvmeDexUpload_" + Guid.NewGuid().ToString("N"));
        }

        public string UploadUrl { get; set; }
        public string UploadSiteName { get; set; }
        public string TemporaryPackagePath { get; private set; }
        public List<ILibraryItem> Items { get; private set; }

        public void AddLibraryItem(ILibraryItem libraryItem)
        {
            Items.Add(libraryItem);
        }

        /// <summary>
        /// Prepares each item in turn, reporting its index once it is done and the progress within
        /// [progress, progress + total]. Templates sharing a Template ID are joined through
        /// OtherItemsWithSameTemplateId. Returns false when an item failed or the user cancelled.
        /// The temporary folder is made here, so a command that fails its checks leaves none.
        /// </summary>
        public bool PrepareUpload(IProgressContext progressContext, double progress, double total)
        {
            Directory.CreateDirectory(TemporaryPackagePath);
            bool success = true;
            for (int i = 0; i < Items.Count; i++)
            {
                if (progressContext.Canceled)
                    return false;

                var item = (LibraryItem)Items[i];
                if (!item.Prepare())
                    success = false;

                if (item.TemplateId.Length > 0)
                {
                    foreach (LibraryItem other in Items.Take(i).Cast<LibraryItem>().Where(o => o.TemplateId == item.TemplateId))
                    {
                        other.OtherItemsWithSameTemplateId.Add(item);
                        item.OtherItemsWithSameTemplateId.Add(other);
                    }
                }

                progressContext.UpdateStatus(i);
                progressContext.UpdateProgress(progress + total * (i + 1) / Items.Count);
            }
            progressContext.Finish();
            return success;
        }

        /// <summary>
        /// True when another program holds one of the items' files open; that item gets an error.
        /// </summary>
        public bool AnyDependentFilesAreLocked()
        {
            bool locked = false;
            foreach (ILibraryItem item in Items)
            {
                foreach (string file in item.RequiredFiles)
                {
                    try
                    {
                        using (new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.None))
                        {
                        }
                    }
                    catch (IOException)
                    {
                        item.AddErrorString(string.Format("Error: the file \"{0}\" is in use by another program. Close it and try again.", file));
                        locked = true;
                    }
                }
            }
            return locked;
        }

        /// <summary>
        /// Removes the temporary package folder and everything in it.
        /// </summary>
        public void ILibraryItemCollection_Dispose()
        {
            try
            {
                if (Directory.Exists(TemporaryPackagePath))
                    Directory.Delete(TemporaryPackagePath, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
