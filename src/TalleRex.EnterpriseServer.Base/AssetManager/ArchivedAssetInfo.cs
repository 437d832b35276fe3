namespace TalleRex.EnterpriseServer.Base.AssetManager;

/// <summary>
/// Full detail of an archived asset, with its change log and property values.
/// </summary>
public class ArchivedAssetInfo
{
    public int Id { get; set; }
    public int AssetSectionId { get; set; }
    public string? AssetSectionName { get; set; }
    public int AssetCategoryId { get; set; }
    public string? AssetCategoryName { get; set; }
    public int AssetTypeId { get; set; }
    public string? AssetTypeName { get; set; }
    public string? Name { get; set; }
    public AssetDispositionStatus DispositionStatus { get; set; }
    public AssetDispositionSubStatus DispositionSubStatus { get; set; }
    public string? DispositionNotes { get; set; }
    public ArchivedAssetTags[] Tags { get; set; } = [];
    public List<ArchivedAssetLogs> ArchivedAssetLogs { get; set; } = [];
    public List<ArchivedAssetProperties> ArchivedAssetProperties { get; set; } = [];
}
