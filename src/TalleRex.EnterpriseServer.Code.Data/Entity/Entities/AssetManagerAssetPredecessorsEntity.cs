/*
 * Records a predecessor entry for an asset, with its own type, owner, name, active and private
 * flags and a CreatedAt time. Its property values are kept in
 * AssetManagerAssetPredecessorPropertiesEntity rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AssetManagerAssetPredecessors")]
public class AssetManagerAssetPredecessorsEntity
{
    [Key]
    public int Id { get; set; }

    public int AssetId { get; set; }

    public int AssetTypeId { get; set; }

    public int UserId { get; set; }

    [StringLength(256)]
    public string Name { get; set; }

    public bool IsActive { get; set; }

    public bool IsPrivate { get; set; }

    public DateTime CreatedAt { get; set; }

    /// <summary>
    /// AssetId links to the live AssetManagerAssetsEntity, so one asset can have many predecessor
    /// rows.
    /// </summary>
    [ForeignKey(nameof(AssetId))]
    [InverseProperty("AssetManagerAssetPredecessors")]
    public virtual AssetManagerAssetsEntity Asset { get; set; }

    [InverseProperty("Asset")]
    public virtual ICollection<AssetManagerAssetPredecessorPropertiesEntity> AssetManagerAssetPredecessorProperties { get; set; } = new List<AssetManagerAssetPredecessorPropertiesEntity>();
}
