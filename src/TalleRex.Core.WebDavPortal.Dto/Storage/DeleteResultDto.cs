namespace TalleRex.Core.WebDavPortal.Dto.Storage
{
    /// <summary>
    /// The outcome of a delete: the paths removed, and one "path: message" line per failure.
    /// </summary>
    public class DeleteResultDto
    {
        public string[] DeletedFiles { get; set; } = [];
        public string[] Errors { get; set; } = [];
    }
}
