/*
 * Maps the AuditLog table with a long key, DateTimeOffset start and finish times and the execution
 * log as a byte array. Each of the four indexes ends with StartDate and FinishDate. Queries that
 * filter by item and source, by package, by user or by a date range alone can therefore seek on a
 * time window.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AuditLog")]
[Index("ItemId", "SourceName", "StartDate", "FinishDate", Name = "IX_AuditLog_ItemId_SourceName_StartFinishDate")]
[Index("PackageId", "StartDate", "FinishDate", Name = "IX_AuditLog_PackageId_StartFinishDate")]
[Index("StartDate", "FinishDate", Name = "IX_AuditLog_StartFinishDate_Covering")]
[Index("UserId", "StartDate", "FinishDate", Name = "IX_AuditLog_UserId_StartFinishDate")]
public partial class AuditLogEntity
{
    [Key]
    public long Id { get; set; }

    public int UserId { get; set; }

    [StringLength(50)]
    public string? Username { get; set; }

    public int ItemId { get; set; }

    public int SeverityId { get; set; }

    public DateTimeOffset StartDate { get; set; }

    public DateTimeOffset FinishDate { get; set; }

    [StringLength(50)]
    [Unicode(false)]
    public string SourceName { get; set; } = null!;

    [StringLength(100)]
    [Unicode(false)]
    public string TaskName { get; set; } = null!;

    [StringLength(100)]
    public string? ItemName { get; set; }

    public int PackageId { get; set; }

    /// <summary>
    /// Stored as raw bytes; nothing in this class converts it to or from text.
    /// </summary>
    public byte[]? ExecutionLog { get; set; }
}
