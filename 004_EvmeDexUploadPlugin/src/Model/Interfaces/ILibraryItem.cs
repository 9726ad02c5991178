using System.Collections.Generic;
using System.ComponentModel;

namespace EvmeDex.UploadPlugin.Model.Interfaces
{
    /// <summary>
    /// IDataErrorInfo lets WPF bindings that set ValidatesOnDataErrors show this item's Error and
    /// its per-property messages.
    /// </summary>
    public interface ILibraryItem : IDataErrorInfo
    {
        UploadItemType UploadItemType { get; }
        string Title { get; }
        string Description { get; }
        string FileName { get; }
        string PackageFileName { get; }
        string PackageManifestXmlFileName { get; }
        List<string> RequiredFiles { get; }
        bool ServerIsEnabled { get; }
        bool VersionIncompatible { get; }
        bool UseInterviewComputation { get; }
        List<ILibraryItem> OtherItemsWithSameTemplateId { get; }
        void AddErrorString(string errorString);
        void ClearErrors();
    }
}
