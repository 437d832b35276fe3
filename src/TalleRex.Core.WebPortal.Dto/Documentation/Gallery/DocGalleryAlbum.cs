/*
 * A gallery album as listed in the UI, with owner id, name, type, external path, photo count,
 * per-user access entries, an authorization flag and a DocRowAccessType value.
 */
using TalleRex.Core.WebPortal.Dto.Documentation;

namespace TalleRex.Core.WebPortal.Dto.Documentation.Gallery;

public class DocGalleryAlbum
{
    public long Id { get; set; }

    public int UserId { get; set; }

    public string? Name { get; set; }

    public GalleryAlbumTypeUi Type { get; set; }

    public string? ExternalPath { get; set; }

    /// <summary>
    /// Photos holds a count of images, not the images themselves.
    /// </summary>
    public int Photos { get; set; }

    public DocAccessItem[] AccessItems { get; set; } = Array.Empty<DocAccessItem>();

    public bool IsAuthorizationRequired { get; set; }

    public DocRowAccessType Access { get; set; }
}
