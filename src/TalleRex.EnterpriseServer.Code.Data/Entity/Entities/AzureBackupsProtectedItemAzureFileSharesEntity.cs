/*
 * Holds file-share backup details for one protected item: last backup status and time, an archive
 * flag, and the oldest recovery point and recovery-point count. ProtectedItemId is both the
 * primary key and the foreign key to AzureBackupsProtectedItemsEntity, so each protected item has
 * at most one such row.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AzureBackupsProtectedItemAzureFileShares")]
public partial class AzureBackupsProtectedItemAzureFileSharesEntity
{
    [Key]
    public int ProtectedItemId { get; set; }

    public int? LastBackupStatus { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? LastBackupTime { get; set; }

    public bool IsArchiveEnabled { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? RecoveryPointOldest { get; set; }

    public int? RecoveryPointTotal { get; set; }

    [ForeignKey("ProtectedItemId")]
    [InverseProperty("AzureBackupsProtectedItemAzureFileShares")]
    public virtual AzureBackupsProtectedItemsEntity ProtectedItem { get; set; } = null!;
}
