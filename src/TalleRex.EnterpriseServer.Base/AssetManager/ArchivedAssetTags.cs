using TalleRex.EnterpriseServer.Base.Documentation.Tags;

namespace TalleRex.EnterpriseServer.Base.AssetManager;

/// <summary>
/// A tag that an asset carried when it was archived.
/// </summary>
public class ArchivedAssetTags
{
    public int Id { get; set; }
    public string? Name { get; set; }
    public TagType? Type { get; set; }
}
