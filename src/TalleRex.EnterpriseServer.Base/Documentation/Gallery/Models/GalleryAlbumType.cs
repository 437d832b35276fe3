namespace TalleRex.EnterpriseServer.Base.Documentation.Gallery.Models;

/// <summary>
/// Kind of a gallery album: the system albums per item group, a user's own albums, and the
/// albums that belong to one linked item (Unique).
/// </summary>
public enum GalleryAlbumType
{
    Custom = 0,
    Servers = 1,
    Computers = 2,
    Infrastructure = 3,
    Assets = 4,
    User,
    Unique
}
