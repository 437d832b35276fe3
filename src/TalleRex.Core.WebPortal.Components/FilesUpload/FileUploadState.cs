namespace TalleRex.Core.WebPortal.Components.FilesUpload
{
    /// <summary>
    /// The states of uploading file before or after bakcend uploading on server
    /// </summary>
    public enum FileUploadState
    {
        /// <summary>
        /// State when file is reviewing by user before sending to server
        /// </summary>
        Reviewing,

        /// <summary>
        /// File set only one time
        /// </summary>
        Waiting,

        /// <summary>
        /// File uplading process is started and not finishing
        /// </summary>
        Uploading,

        /// <summary>
        /// File uploaded successfully
        /// </summary>
        Uploaded,

        /// <summary>
        /// File uploading has been skipped
        /// </summary>
        Skipped,

        /// <summary>
        /// File error has been happened while uploading
        /// </summary>
        Error,
        Failed = Error,
    }
}
