/*
 * Defines one property that assets of a given type can carry, with its name, integer Type,
 * free-form MetaData, display Order, required flag and tooltip. Asset property values refer to it
 * by PropertyId, and device mapping properties refer to it by AssetTypePropertyId.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AssetManagerAssetTypeProperties")]
public class AssetManagerAssetTypePropertiesEntity
{
    [Key]
    public int Id { get; set; }

    public int AssetTypeId { get; set; }

    [StringLength(256)]
    public string Name { get; set; }

    public int Type { get; set; }

    public string MetaData { get; set; }

    public int Order { get; set; }

    /// <summary>
    /// IsRequired is only stored here; this class does not check that an asset has a value for the
    /// property.
    /// </summary>
    public bool IsRequired { get; set; }

    [StringLength(2048)]
    public string Tooltip { get; set; }

    [ForeignKey(nameof(AssetTypeId))]
    [InverseProperty("AssetManagerAssetTypeProperties")]
    public virtual AssetManagerAssetTypesEntity AssetType { get; set; }

    [InverseProperty("Property")]
    public virtual ICollection<AssetManagerAssetPropertiesEntity> AssetManagerAssetProperties { get; set; } = new List<AssetManagerAssetPropertiesEntity>();

    [InverseProperty("AssetTypeProperty")]
    public virtual ICollection<AssetManagerDeviceMappingPropertyEntity> AssetManagerDeviceMappingProperty { get; set; } = new List<AssetManagerDeviceMappingPropertyEntity>();
}
