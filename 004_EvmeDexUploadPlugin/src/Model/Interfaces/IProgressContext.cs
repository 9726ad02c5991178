namespace EvmeDex.UploadPlugin.Model.Interfaces
{
    /// <summary>
    /// Receives the progress of LibraryItemCollection.PrepareUpload.
    /// </summary>
    public interface IProgressContext
    {
        /// <param name="progress">A value in the range [0.0, 1.0].</param>
        void UpdateProgress(double progress);

        /// <summary>Called once per item, in order, when that item has been prepared.</summary>
        void UpdateStatus(int itemIndex);

        void Finish();

        bool Canceled { get; }
    }
}
