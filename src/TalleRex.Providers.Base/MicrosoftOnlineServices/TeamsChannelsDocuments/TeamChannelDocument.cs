namespace TalleRex.Providers.Base.MicrosoftOnlineServices.TeamsChannelsDocuments;

/// <summary>
/// A file or folder (Graph drive item) in a Teams channel's document library.
/// </summary>
public class TeamChannelDocument
{
    public string? DriveItemId { get; set; }
    public string? ParentFolderId { get; set; }
    public string? Name { get; set; }
    public string? MimeType { get; set; }
    public long Size { get; set; }
    public string? WebUrl { get; set; }
    public bool IsFile { get; set; }
    public bool IsFolder { get; set; }
    public DateTimeOffset? CreatedDateTime { get; set; }
    public TeamChannelDocumentEditor? CreatedEditor { get; set; }
    public DateTimeOffset? LastModifiedDateTime { get; set; }
    public TeamChannelDocumentEditor? LastModifiedEditor { get; set; }
}
