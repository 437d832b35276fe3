/*
 * Describes a file or folder in a team channel drive for the documentation UI, with drive and
 * parent ids, name, MIME type, size, web link, timestamps and tags, and implements IDocumentation.
 */
namespace TalleRex.Core.WebPortal.Dto.Documentation.Documents;

public class TeamChannelDocumentUi : IDocumentation
{
    public int Id { get; set; }

    public string DriveItemId { get; set; } = string.Empty;

    public string ParentFolderId { get; set; } = string.Empty;

    public string Name { get; set; } = string.Empty;

    public string MimeType { get; set; } = string.Empty;

    public long Size { get; set; }

    public string WebUrl { get; set; } = string.Empty;

    /// <summary>
    /// IsFile and IsFolder are independent flags; nothing in this class keeps them mutually
    /// exclusive, so callers set each one themselves.
    /// </summary>
    public bool IsFile { get; set; }

    public bool IsFolder { get; set; }

    /// <summary>
    /// Both timestamps are nullable DateTimeOffset values, so they keep their offset and may be
    /// absent.
    /// </summary>
    public DateTimeOffset? CreatedDateTime { get; set; }

    public DateTimeOffset? LastModifiedDateTime { get; set; }

    public DocTag[] Tags { get; set; } = Array.Empty<DocTag>();
}
