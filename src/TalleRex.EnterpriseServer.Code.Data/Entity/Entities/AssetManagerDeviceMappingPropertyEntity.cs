/*
 * Links a DeviceInfoProperty string to one asset type property within one device mapping.
 * DeviceInfoProperty is unbounded, and this class does not check that it names an existing field.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AssetManagerDeviceMappingProperty")]
public class AssetManagerDeviceMappingPropertyEntity
{
    [Key]
    public int Id { get; set; }

    public int MappingId { get; set; }

    public string DeviceInfoProperty { get; set; }

    public int AssetTypePropertyId { get; set; }

    [ForeignKey(nameof(AssetTypePropertyId))]
    [InverseProperty("AssetManagerDeviceMappingProperty")]
    public virtual AssetManagerAssetTypePropertiesEntity AssetTypeProperty { get; set; }

    [ForeignKey(nameof(MappingId))]
    [InverseProperty("AssetManagerDeviceMappingProperty")]
    public virtual AssetManagerDeviceMappingEntity Mapping { get; set; }
}
