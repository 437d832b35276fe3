/*
 * Carries a full view of one archived asset: its section, category and type as id and name pairs,
 * its disposition status, substatus and notes, and its tags, logs and properties.
 */
using TalleRex.Core.WebPortal.Dto.Documentation;

namespace TalleRex.Core.WebPortal.Dto.AssetManager;
public class ArchivedAssetInfoUi
{
    public int Id { get; set; }
    public int AssetSectionId { get; set; }
    public string? AssetSectionName { get; set; }
    public int AssetCategoryId { get; set; }
    public string? AssetCategoryName { get; set; }
    public int AssetTypeId { get; set; }
    public string? AssetTypeName { get; set; }
    public string? Name { get; set; }
    public AssetDispositionStatusUi DispositionStatus { get; set; }
    public AssetDispositionSubStatusUi DispositionSubStatus { get; set; }
    public string? DispositionNotes { get; set; }
    /// <summary>
    /// Tags, logs and properties start empty, so they are null only if a caller assigns null.
    /// </summary>
    public DocTag[] Tags { get; set; } = [];
    public List<ArchivedAssetLogsUi> ArchivedAssetLogs { get; set; } = [];
    public List<ArchivedAssetPropertiesUi> ArchivedAssetProperties { get; set; } = [];
}
