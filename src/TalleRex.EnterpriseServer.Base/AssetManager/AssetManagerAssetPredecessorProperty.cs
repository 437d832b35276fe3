namespace TalleRex.EnterpriseServer.Base.AssetManager;

/// <summary>
/// The value a predecessor asset held for one property of its type.
/// </summary>
public class AssetManagerAssetPredecessorProperty
{
    public int Id { get; set; }
    public int AssetId { get; set; }
    public int PropertyId { get; set; }
    public string Value { get; set; }
    public AssetManagerDataType ValueType { get; set; }
}
