/*
 * Represents a live asset of one asset type, owned by one user, with a name, active and private
 * flags, optional disposition fields and a QR code serial number. Property values, predecessor
 * rows, asset log entries and devices all point back to it through an Asset navigation.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AssetManagerAssets")]
public class AssetManagerAssetsEntity
{
    [Key]
    public int Id { get; set; }

    public int AssetTypeId { get; set; }

    [StringLength(256)]
    public string Name { get; set; }

    public int UserId { get; set; }

    /// <summary>
    /// The type is bool?, but Required makes the column non-nullable, so IsActive must be given a
    /// value before the asset is saved.
    /// </summary>
    [Required]
    public bool? IsActive { get; set; }

    public bool IsPrivate { get; set; }

    /// <summary>
    /// DispositionStatus and DispositionSubStatus are nullable, so a live asset can have no
    /// disposition. On the archived asset, DispositionStatus is required.
    /// </summary>
    public int? DispositionStatus { get; set; }

    [StringLength(255)]
    [Unicode(false)]
    public string DispositionNotes { get; set; }

    public int? DispositionSubStatus { get; set; }

    [StringLength(255)]
    [Unicode(false)]
    public string QrCodeSerialNumber { get; set; }

    [ForeignKey(nameof(AssetTypeId))]
    [InverseProperty("AssetManagerAssets")]
    public virtual AssetManagerAssetTypesEntity AssetType { get; set; }

    [ForeignKey(nameof(UserId))]
    [InverseProperty("AssetManagerAssets")]
    public virtual UsersEntity User { get; set; }

    [InverseProperty("Asset")]
    public virtual ICollection<AssetManagerAssetPredecessorsEntity> AssetManagerAssetPredecessors { get; set; } = new List<AssetManagerAssetPredecessorsEntity>();

    [InverseProperty("Asset")]
    public virtual ICollection<AssetManagerAssetPropertiesEntity> AssetManagerAssetProperties { get; set; } = new List<AssetManagerAssetPropertiesEntity>();

    [InverseProperty("Asset")]
    public virtual ICollection<AssetsLogEntity> AssetsLog { get; set; } = new List<AssetsLogEntity>();

    [InverseProperty("Asset")]
    public virtual ICollection<DeviceEntity> Device { get; set; } = new List<DeviceEntity>();
}
