namespace TalleRex.Core.WebDavPortal.Dto.Storage
{
    /// <summary>
    /// One uploaded file: its name, size in bytes and content type as sent.
    /// </summary>
    public class UploadResultDto
    {
        public string Name { get; set; }
        public long Size { get; set; }
        public string Type { get; set; }
    }
}
