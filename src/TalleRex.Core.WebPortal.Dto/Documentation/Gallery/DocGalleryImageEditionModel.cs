/*
 * Editable fields of a gallery image; Title is required through LocRequired, while Description may
 * be null.
 */
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Documentation.Gallery;

public class DocGalleryImageEditionModel
{
    public long Id { get; set; }

    public int UserId { get; set; }

    public long AlbumId { get; set; }

    public string AlbumName { get; set; } = string.Empty;

    [LocRequired]
    public string? Title { get; set; }

    public string? Description { get; set; }

    public bool IsMainImage { get; set; }

    /// <summary>
    /// Tags start as an empty array, so the list is not null unless a caller assigns null.
    /// </summary>
    public DocTag[] Tags { get; set; } = Array.Empty<DocTag>();
}
