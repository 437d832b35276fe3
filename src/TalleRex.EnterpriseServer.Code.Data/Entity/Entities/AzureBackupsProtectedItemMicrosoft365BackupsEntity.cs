/*
 * Holds backup details for one protected item: unit type, protection status, creation and change
 * times, directory object id, email, error text and restore-point data. ProtectedItemId is both
 * the key and the foreign key to AzureBackupsProtectedItemsEntity, allowing one row per item.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AzureBackupsProtectedItemMicrosoft365Backups")]
public partial class AzureBackupsProtectedItemMicrosoft365BackupsEntity
{
    [Key]
    public int ProtectedItemId { get; set; }

    /// <summary>
    /// UnitType is a required int, so a new object holds zero until it is set.
    /// </summary>
    public int UnitType { get; set; }

    [StringLength(100)]
    public string? ProtectionStatus { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? CreatedDateTime { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? LastModifiedDateTime { get; set; }

    [StringLength(255)]
    public string? DirectoryObjectId { get; set; }

    [StringLength(500)]
    public string? Email { get; set; }

    public string? Error { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? LastRestorePointDateTime { get; set; }

    public int? RestorePointCount { get; set; }

    [ForeignKey("ProtectedItemId")]
    [InverseProperty("AzureBackupsProtectedItemMicrosoft365Backups")]
    public virtual AzureBackupsProtectedItemsEntity ProtectedItem { get; set; } = null!;
}
