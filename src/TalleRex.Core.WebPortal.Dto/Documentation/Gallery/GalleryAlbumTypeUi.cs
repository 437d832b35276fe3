namespace TalleRex.Core.WebPortal.Dto.Documentation.Gallery;

/// <summary>
/// Custom is zero, so an unset album type reads as Custom.
/// </summary>
public enum GalleryAlbumTypeUi
{
    Custom = 0,
    Servers = 1,
    Computers = 2,
    Infrastructure = 3,
    Assets = 4,
    // The server's own album kinds (DocGalleryController), numbered as the Enterprise Server's GalleryAlbumType.
    User = 5,
    Unique = 6,
}
