namespace TalleRex.EnterpriseServer.Base.AssetManager;

/// <summary>
/// List-view summary of an archived asset; DispositionSubStatus may be null.
/// </summary>
public class ArchivedAssetShortInfo
{
    public int Id { get; set; }
    public string? Name { get; set; }
    public string? AssetTypeName { get; set; }
    public AssetDispositionStatus DispositionStatus { get; set; }
    public AssetDispositionSubStatus? DispositionSubStatus { get; set; }
    public ArchivedAssetTags[] Tags { get; set; } = [];
}
