/*
 * A gallery image as listed in the UI, tied to its album by AlbumId and carrying a document Guid,
 * hashtags, tags and a main-image flag.
 */
using TalleRex.Core.WebPortal.Dto.Documentation;

namespace TalleRex.Core.WebPortal.Dto.Documentation.Gallery;

public class DocGalleryImage
{
    public long Id { get; set; }

    public string? Name { get; set; }

    public long AlbumId { get; set; }

    public string? ExternalPath { get; set; }

    /// <summary>
    /// DateOfCreation is kept as a string, so its format depends on whoever fills it.
    /// </summary>
    public string? DateOfCreation { get; set; }

    public string? Title { get; set; }

    public Guid IdDocument { get; set; }

    public string? Hashtags { get; set; }

    public bool IsMainImage { get; set; }

    public DocTag[] Tags { get; set; } = Array.Empty<DocTag>();
}
