/*
 * Stores the value of one type-defined property for one asset, joined to the asset by AssetId and
 * to the property definition by PropertyId. Value is an unbounded string whatever the property's
 * Type, so the column does not enforce that Type.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AssetManagerAssetProperties")]
public class AssetManagerAssetPropertiesEntity
{
    [Key]
    public int Id { get; set; }

    public int AssetId { get; set; }

    public int PropertyId { get; set; }

    public string Value { get; set; }

    [ForeignKey(nameof(AssetId))]
    [InverseProperty("AssetManagerAssetProperties")]
    public virtual AssetManagerAssetsEntity Asset { get; set; }

    [ForeignKey(nameof(PropertyId))]
    [InverseProperty("AssetManagerAssetProperties")]
    public virtual AssetManagerAssetTypePropertiesEntity Property { get; set; }
}
