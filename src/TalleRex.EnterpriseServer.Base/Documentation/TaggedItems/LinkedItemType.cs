namespace TalleRex.EnterpriseServer.Base.Documentation.TaggedItems
{
    /// <summary>
    /// The kind of item a tag is linked to (stored as TaggedItems.LinkedItemType).
    /// </summary>
    public enum LinkedItemType
    {
        None = 0,
        Note,
        Password,
        Certificate,
        AssetManager,
        GalleryAlbum,
        Album,
        Contact,
        Customer,
        Asset
    }
}
