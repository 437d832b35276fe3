namespace TalleRex.Core.WebDavPortal.Dto.Storage
{
    /// <summary>
    /// What the Office viewer needs to open a document: the Office Online frame URL, the file and
    /// its folder, and the WOPI access token's id and remaining lifetime in milliseconds.
    /// </summary>
    public class WopiDocumentDto
    {
        public string IframeUrl { get; set; } = "";
        public string FileName { get; set; } = "";
        public string FolderPath { get; set; } = "";
        public int AccessTokenId { get; set; }
        public long TokenTtl { get; set; }
    }
}
