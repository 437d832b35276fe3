/*
 * Holds one property value for a predecessor row. AssetId refers to
 * AssetManagerAssetPredecessorsEntity, not to the live asset, and PropertyId is a plain integer
 * with no navigation.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AssetManagerAssetPredecessorProperties")]
public class AssetManagerAssetPredecessorPropertiesEntity
{
    [Key]
    public int Id { get; set; }

    public int AssetId { get; set; }

    public int PropertyId { get; set; }

    public string Value { get; set; }

    [ForeignKey(nameof(AssetId))]
    [InverseProperty("AssetManagerAssetPredecessorProperties")]
    public virtual AssetManagerAssetPredecessorsEntity Asset { get; set; }
}
