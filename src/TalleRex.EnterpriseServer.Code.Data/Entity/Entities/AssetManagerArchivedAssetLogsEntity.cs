/*
 * Holds log entries for an archived asset, with the acting UserId and Username, a free-text
 * Comment and a datetime ModifiedDate. Each entry is tied to one archived asset by
 * ArchivedAssetId.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AssetManagerArchivedAssetLogs")]
public class AssetManagerArchivedAssetLogsEntity
{
    [Key]
    public int Id { get; set; }

    public int ArchivedAssetId { get; set; }

    public int UserId { get; set; }

    /// <summary>
    /// Unicode(false) maps to a non-Unicode column, so characters outside the column's code page
    /// may not survive a save.
    /// </summary>
    [StringLength(255)]
    [Unicode(false)]
    public string Username { get; set; }

    [Unicode(false)]
    public string Comment { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime ModifiedDate { get; set; }

    [ForeignKey(nameof(ArchivedAssetId))]
    [InverseProperty("AssetManagerArchivedAssetLogs")]
    public virtual AssetManagerArchivedAssetsEntity ArchivedAsset { get; set; }
}
