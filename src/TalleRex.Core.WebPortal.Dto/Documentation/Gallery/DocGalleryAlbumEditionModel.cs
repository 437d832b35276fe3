/*
 * Editable fields of a gallery album; Name is validated by LocRequired, and the album may be
 * linked to another item by type and id.
 */
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Documentation.Gallery;

public class DocGalleryAlbumEditionModel
{
    public long Id { get; set; }

    public int UserId { get; set; }

    [LocRequired]
    public string? Name { get; set; }

    public GalleryAlbumTypeUi Type { get; set; }

    public bool IsPrivate { get; set; }

    /// <summary>
    /// Linked item type
    /// </summary>
    public DocTagType? LinkedItemType { get; set; }

    /// <summary>
    /// LinkedItemId pairs with LinkedItemType above; both are nullable, so an album need not be
    /// linked to anything.
    /// </summary>
    public int? LinkedItemId { get; set; }

    public DocAccessItem[] AccessItems { get; set; } = Array.Empty<DocAccessItem>();
}
