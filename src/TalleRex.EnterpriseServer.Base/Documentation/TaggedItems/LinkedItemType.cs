namespace TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;

/// <summary>
/// The kind of documentation item a tag or access grant belongs to.
/// </summary>
public enum LinkedItemType
{
    None = 0,
    Note = 1,
    Password = 2,
    Album = 3,
    GalleryAlbum = 4,
    Certificate = 5,
    AssetManager = 7,
    Documents = 8,
    /// <summary>A file of a Teams channel's drive, at the number that the portal's DocItemType gives it.</summary>
    TeamsChannelDriveItem = 9,
    Contact,
    Customer,
    /// <summary>An asset of the asset manager, as the portal's document and access calls name it.</summary>
    Asset = AssetManager,
}
