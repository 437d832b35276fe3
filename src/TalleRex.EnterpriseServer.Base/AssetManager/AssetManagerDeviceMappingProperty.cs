namespace TalleRex.EnterpriseServer.Base.AssetManager;

/// <summary>
/// One line of a device mapping: the device information property copied into an asset type property.
/// </summary>
public class AssetManagerDeviceMappingProperty
{
    public int Id { get; set; }
    public int MappingId { get; set; }
    public int AssetTypePropertyId { get; set; }
    public AssetManagerAssetTypeProperty AssetTypeProperty { get; set; }
    public string DeviceInfoProperty { get; set; }
}
