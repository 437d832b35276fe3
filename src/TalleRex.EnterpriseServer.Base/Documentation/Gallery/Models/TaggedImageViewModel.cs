namespace TalleRex.EnterpriseServer.Base.Documentation.Gallery.Models;

/// <summary>
/// An album image found through the tags selected for it.
/// </summary>
public class TaggedImageViewModel : GalleryAlbumImageViewModel
{
}
