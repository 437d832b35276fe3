namespace TalleRex.Core.WebPortal.Components.FilesUpload
{
    /// <summary>
    /// Property names of the uploading file record in the browser storage
    /// </summary>
    public static class UploadingFileProperties
    {
        /// <summary>
        /// The constants must match the property names of the stored JSON, because they are used as
        /// key and index paths.
        /// </summary>
        public const string Id = "id";

        public const string UploadDate = "uploadDate";

        public const string FileBodyEncrypted = "fileBodyEncrypted";
    }
}
