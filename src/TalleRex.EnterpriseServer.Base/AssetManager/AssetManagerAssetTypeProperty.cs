namespace TalleRex.EnterpriseServer.Base.AssetManager;

/// <summary>
/// One property definition on an asset type; the metadata objects hold the options of choice types.
/// </summary>
public class AssetManagerAssetTypeProperty
{
    public int Id { get; set; }
    public int AssetTypeId { get; set; }
    public string Name { get; set; }
    public AssetManagerDataType Type { get; set; }
    public string? Tooltip { get; set; }
    public bool IsRequired { get; set; }
    public int UsageCount { get; set; }
    public int Order { get; set; }
    public DropDownMetaData? DropDownMetaData { get; set; }
    public MultiSelectListMetaData? MultiSelectListMetaData { get; set; }
}
