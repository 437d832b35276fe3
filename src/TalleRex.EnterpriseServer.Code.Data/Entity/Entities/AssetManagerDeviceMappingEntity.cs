/*
 * Maps an integer DeviceType to one asset type and owns the property mappings used for that device
 * type.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>
/// The unique index on DeviceType allows only one mapping per device type. For example, device type
/// 3 can map to only one asset type, but one asset type may serve several device types.
/// </summary>
[Index(nameof(DeviceType), Name = "UQ_AssetManagerDeviceMapping_DeviceType", IsUnique = true)]
[Table("AssetManagerDeviceMapping")]
public class AssetManagerDeviceMappingEntity
{
    [Key]
    public int Id { get; set; }

    public int AssetTypeId { get; set; }

    public int DeviceType { get; set; }

    [ForeignKey(nameof(AssetTypeId))]
    [InverseProperty("AssetManagerDeviceMapping")]
    public virtual AssetManagerAssetTypesEntity AssetType { get; set; }

    [InverseProperty("Mapping")]
    public virtual ICollection<AssetManagerDeviceMappingPropertyEntity> AssetManagerDeviceMappingProperty { get; set; } = new List<AssetManagerDeviceMappingPropertyEntity>();
}
