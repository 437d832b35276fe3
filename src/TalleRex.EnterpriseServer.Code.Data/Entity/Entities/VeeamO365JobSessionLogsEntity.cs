/*
 * Maps one log entry of a backup job session; each row belongs to exactly one
 * VeeamO365JobSessionsEntity through SessionId and appears in that session's
 * VeeamO365JobSessionLogs collection.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("VeeamO365JobSessionLogs")]
public class VeeamO365JobSessionLogsEntity
{
    [Key]
    public int Id { get; set; }

    public Guid VeeamId { get; set; }

    /// <summary>
    /// Both dates are nullable and stored as SQL Server datetime, which keeps no offset, so the Utc
    /// in the name depends on what callers write.
    /// </summary>
    [Column(TypeName = "datetime")]
    public DateTime? StartDateUtc { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? EndDateUtc { get; set; }

    public string? Title { get; set; }

    public int SessionId { get; set; }

    [ForeignKey("SessionId")]
    [InverseProperty("VeeamO365JobSessionLogs")]
    public virtual VeeamO365JobSessionsEntity Session { get; set; } = null!;
}
