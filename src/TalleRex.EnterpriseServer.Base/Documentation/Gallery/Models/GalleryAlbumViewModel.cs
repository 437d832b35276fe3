using TalleRex.EnterpriseServer.Base.Documentation.Tags;

namespace TalleRex.EnterpriseServer.Base.Documentation.Gallery.Models;

/// <summary>
/// A gallery album with its cover path, photo count, privacy, sharing and the peers that may see it.
/// </summary>
public class GalleryAlbumViewModel
{
    public long Id { get; set; }
    public int UserId { get; set; }
    public string Name { get; set; }
    public GalleryAlbumType Type { get; set; }
    public string ExternalPath { get; set; }
    public int Photos { get; set; }
    public bool IsPrivate { get; set; }
    public List<int> AvailablePeersIds { get; set; } = new List<int>();
    public string SearchString { get; set; }
    public bool IsSelectedAlbum { get; set; }
    public int AllAlbumsCount { get; set; }
    public string AllAlbumsCountValue { get; set; }
    public bool IsShared { get; set; }
    public int Shares { get; set; }
    public bool IsBookmark { get; set; }
    public bool IsOwner { get; set; }
    public TagItemModel[] TagItemModels { get; set; }
    public DateTime? CreatedDate { get; set; }
    public DateTime? UpdatedDate { get; set; }
}
