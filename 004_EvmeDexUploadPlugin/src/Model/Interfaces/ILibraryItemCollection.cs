using System.Collections.Generic;

namespace EvmeDex.UploadPlugin.Model.Interfaces
{
    public interface ILibraryItemCollection
    {
        /// <summary>An http address, a folder, or "." for Save Locally.</summary>
        string UploadUrl { get; set; }
        string UploadSiteName { get; set; }
        string TemporaryPackagePath { get; }
        List<ILibraryItem> Items { get; }
        void AddLibraryItem(ILibraryItem libraryItem);
        bool PrepareUpload(IProgressContext progressContext, double progress, double total);
        bool AnyDependentFilesAreLocked();
        void ILibraryItemCollection_Dispose();
    }
}
