/*
 * Maps AuditLogDecrypted as a keyless type, so EF Core can query it but never tracks its rows or
 * saves changes to it. It carries the audit fields with ExecutionLog as text, plus extra
 * customer-organization and package-user columns.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Keyless]
[Table("AuditLogDecrypted")]
public partial class AuditLogDecryptedEntity
{
    /// <summary>
    /// Id is an ordinary column here, not a key, so query results are not resolved to one instance
    /// per Id.
    /// </summary>
    public long Id { get; set; }

    public int UserId { get; set; }

    public int SeverityId { get; set; }

    public DateTimeOffset StartDate { get; set; }

    public DateTimeOffset FinishDate { get; set; }

    public int ItemId { get; set; }

    [StringLength(50)]
    [Unicode(false)]
    public string SourceName { get; set; } = null!;

    [StringLength(100)]
    [Unicode(false)]
    public string TaskName { get; set; } = null!;

    [StringLength(100)]
    public string ItemName { get; set; } = null!;

    [StringLength(50)]
    public string Username { get; set; } = null!;

    public string? UsernameCustomerOrganization { get; set; }

    public string ExecutionLog { get; set; } = null!;

    public int PackageId { get; set; }

    public int? LogPackageUserId { get; set; }

    public int? ServiceItemPackageUserId { get; set; }
}
