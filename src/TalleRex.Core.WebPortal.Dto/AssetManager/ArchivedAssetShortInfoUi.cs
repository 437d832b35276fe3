/*
 * Carries a compact summary of an archived asset: id, name, type name, disposition and tags.
 * Unlike the full view, the substatus is nullable here, and tags default to an empty array.
 */
using TalleRex.Core.WebPortal.Dto.Documentation;

namespace TalleRex.Core.WebPortal.Dto.AssetManager;
public class ArchivedAssetShortInfoUi
{
    public int Id { get; set; }
    public string? Name { get; set; }
    public string? AssetTypeName { get; set; }
    public AssetDispositionStatusUi DispositionStatus { get; set; }
    public AssetDispositionSubStatusUi? DispositionSubStatus { get; set; }
    public DocTag[] Tags { get; set; } = [];
}
