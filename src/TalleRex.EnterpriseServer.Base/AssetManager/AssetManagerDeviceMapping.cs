using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;

namespace TalleRex.EnterpriseServer.Base.AssetManager;

/// <summary>
/// Which asset type a kind of device is recorded as, and which device information fills which asset type property.
/// </summary>
public class AssetManagerDeviceMapping
{
    public int? Id { get; set; }
    public int? AssetTypeId { get; set; }
    public DeviceType DeviceType { get; set; }
    public List<AssetManagerDeviceMappingProperty> AssetManagerDeviceMappingProperty { get; set; }
}
