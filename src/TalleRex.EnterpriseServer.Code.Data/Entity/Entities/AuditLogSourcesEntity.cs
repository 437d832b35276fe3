/*
 * Maps AuditLogSources, a one-column table keyed by a non-Unicode source name of at most 100
 * characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AuditLogSources")]
public partial class AuditLogSourcesEntity
{
    [Key]
    [StringLength(100)]
    [Unicode(false)]
    public string SourceName { get; set; } = null!;
}
