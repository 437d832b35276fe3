/*
 * Holds backup-agent details for one protected item: last backup status and time, plus the latest,
 * oldest and total recovery points. Its key doubles as the foreign key to
 * AzureBackupsProtectedItemsEntity, which gives at most one row per protected item.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AzureBackupsProtectedItemBackupAgents")]
public partial class AzureBackupsProtectedItemBackupAgentsEntity
{
    [Key]
    public int ProtectedItemId { get; set; }

    public int? LastBackupStatus { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? LastBackupTime { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? RecoveryPointLatest { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? RecoveryPointOldest { get; set; }

    public int? RecoveryPointTotal { get; set; }

    [ForeignKey("ProtectedItemId")]
    [InverseProperty("AzureBackupsProtectedItemBackupAgents")]
    public virtual AzureBackupsProtectedItemsEntity ProtectedItem { get; set; } = null!;
}
