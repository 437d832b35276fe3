namespace TalleRex.EnterpriseServer.Base.Documentation.Gallery.Models;

/// <summary>
/// An image of a gallery album, with its stored path, document id and tags.
/// </summary>
public class GalleryAlbumImageViewModel
{
    public long Id { get; set; }
    public string Name { get; set; }
    public long AlbumId { get; set; }
    public string ExternalPath { get; set; }
    public string DateOfCreation { get; set; }
    public string Title { get; set; }
    public Guid IdDocument { get; set; }
    public string Hashtags { get; set; }
    public bool IsMainImage { get; set; }
    public string SearchString { get; set; }
    public int IndexOfItem { get; set; }
    public ImagesTagsViewModel ImageTags { get; set; } = new ImagesTagsViewModel();
}
