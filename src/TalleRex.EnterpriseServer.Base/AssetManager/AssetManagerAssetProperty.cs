namespace TalleRex.EnterpriseServer.Base.AssetManager;

/// <summary>
/// The value an asset holds for one property of its type.
/// </summary>
public class AssetManagerAssetProperty
{
    public int Id { get; set; }
    public int AssetId { get; set; }
    public int PropertyId { get; set; }
    public string Value { get; set; }
    public AssetManagerDataType ValueType { get; set; }
}
