namespace TalleRex.Providers.Base.OS
{
    /// <summary>What a FileSyncAction does to its destination path.</summary>
    public enum FileSyncActionType
    {
        /// <summary>Copies the source file over the destination.</summary>
        Copy,
        /// <summary>Creates the destination folder.</summary>
        CreateDirectory,
        /// <summary>Deletes the destination file or folder.</summary>
        Delete
    }
}
