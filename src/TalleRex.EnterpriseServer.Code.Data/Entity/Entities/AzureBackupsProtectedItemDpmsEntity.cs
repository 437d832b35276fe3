/*
 * Holds recovery-point figures for one protected item, split into cloud and disk groups, each with
 * latest, oldest and total. It also stores disk storage used and total disk size in bytes. The key
 * is also the foreign key to AzureBackupsProtectedItemsEntity, so a protected item has at most one
 * row here.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AzureBackupsProtectedItemDpms")]
public partial class AzureBackupsProtectedItemDpmsEntity
{
    [Key]
    public int ProtectedItemId { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? CloudRecoveryPointLatest { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? CloudRecoveryPointOldest { get; set; }

    public int? CloudRecoveryPointTotal { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? DiskRecoveryPointLatest { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? DiskRecoveryPointOldest { get; set; }

    public int? DiskRecoveryPointTotal { get; set; }

    /// <summary>
    /// Sizes are long because byte counts can exceed the int maximum of about 2.1 billion.
    /// </summary>
    public long? DiskStorageUsedInBytes { get; set; }

    public long? TotalDiskStorageSizeInBytes { get; set; }

    [ForeignKey("ProtectedItemId")]
    [InverseProperty("AzureBackupsProtectedItemDpms")]
    public virtual AzureBackupsProtectedItemsEntity ProtectedItem { get; set; } = null!;
}
