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
}
