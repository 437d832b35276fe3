/*
 * Extends the inherited asset type property with its value, predecessor and archived text, all
 * nullable strings.
 */
namespace TalleRex.Core.WebPortal.Dto.AssetManager;
public class ArchivedAssetPropertiesUi : AssetManagerAssetTypePropertyUi
{
    public string? Value { get; set; }
    public string? Predecessor { get; set; }
    public string? Archived { get; set; }
}
