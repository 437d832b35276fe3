/*
 * Represents an asset after deletion as a standalone record. Section, category and type are stored
 * both as integer IDs with no navigations and as non-Unicode names of up to 255 characters, so the
 * row carries its own labels. It also holds DeletedOn, a disposition status with optional
 * sub-status and notes, and the owning UserId. Its logs, properties and tags point back to it
 * through their ArchivedAsset navigations.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AssetManagerArchivedAssets")]
public class AssetManagerArchivedAssetsEntity
{
    [Key]
    public int Id { get; set; }

    public int AssetSectionId { get; set; }

    [StringLength(255)]
    [Unicode(false)]
    public string AssetSectionName { get; set; }

    public int AssetCategoryId { get; set; }

    [StringLength(255)]
    [Unicode(false)]
    public string AssetCategoryName { get; set; }

    public int AssetTypeId { get; set; }

    [StringLength(255)]
    [Unicode(false)]
    public string AssetTypeName { get; set; }

    [StringLength(255)]
    [Unicode(false)]
    public string Name { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime DeletedOn { get; set; }

    /// <summary>
    /// Unlike on the live asset, DispositionStatus is not nullable here, so every archived row must
    /// have a status.
    /// </summary>
    public int DispositionStatus { get; set; }

    public int? DispositionSubStatus { get; set; }

    [Unicode(false)]
    public string DispositionNotes { get; set; }

    public int UserId { get; set; }

    [InverseProperty("ArchivedAsset")]
    public virtual ICollection<AssetManagerArchivedAssetLogsEntity> AssetManagerArchivedAssetLogs { get; set; } = new List<AssetManagerArchivedAssetLogsEntity>();

    [InverseProperty("ArchivedAsset")]
    public virtual ICollection<AssetManagerArchivedAssetPropertiesEntity> AssetManagerArchivedAssetProperties { get; set; } = new List<AssetManagerArchivedAssetPropertiesEntity>();

    [InverseProperty("ArchivedAsset")]
    public virtual ICollection<AssetManagerArchivedAssetTagsEntity> AssetManagerArchivedAssetTags { get; set; } = new List<AssetManagerArchivedAssetTagsEntity>();
}
