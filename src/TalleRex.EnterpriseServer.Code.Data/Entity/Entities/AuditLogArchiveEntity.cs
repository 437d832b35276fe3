/*
 * Maps the AuditLogArchive table. Its rows hold the same kind of audit fields as AuditLogEntity,
 * but with a string key, datetime columns and ntext log text. It declares no navigation
 * properties, and its two indexes cover ItemID then SourceName, and StartDate alone.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AuditLogArchive")]
[Index("ItemID", "SourceName", Name = "IX_AuditLog_ScheduledTaskSeverity")]
[Index("StartDate", Name = "IX_StartDate")]
public partial class AuditLogArchiveEntity
{
    /// <summary>
    /// The primary key is a non-Unicode string of at most 32 characters, so EF Core does not
    /// generate it and the caller must set it before insert.
    /// </summary>
    [Key]
    [StringLength(32)]
    [Unicode(false)]
    public string RecordID { get; set; } = null!;

    public int? UserID { get; set; }

    [StringLength(50)]
    public string? Username { get; set; }

    public int? ItemID { get; set; }

    public int SeverityID { get; set; }

    /// <summary>
    /// The datetime column type stores no offset, unlike the DateTimeOffset columns in
    /// AuditLogEntity.
    /// </summary>
    [Column(TypeName = "datetime")]
    public DateTime StartDate { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime FinishDate { get; set; }

    [StringLength(50)]
    [Unicode(false)]
    public string? SourceName { get; set; }

    [StringLength(50)]
    [Unicode(false)]
    public string? TaskName { get; set; }

    [StringLength(100)]
    public string? ItemName { get; set; }

    [Column(TypeName = "ntext")]
    public string? ExecutionLog { get; set; }

    public int? PackageID { get; set; }
}
