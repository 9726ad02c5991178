namespace EvmeDex.UploadPlugin.Model.Interfaces
{
    /// <summary>
    /// What a selected library item is: a template made into an .hdpkg package, a Url, a
    /// template library file, or any other file.
    /// </summary>
    public enum UploadItemType
    {
        hdpkg,
        Url,
        templateLibrary,
        File
    }
}
