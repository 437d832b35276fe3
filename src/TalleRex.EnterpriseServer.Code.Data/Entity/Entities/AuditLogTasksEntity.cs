/*
 * Maps AuditLogTasks, keyed on the pair SourceName and TaskName. A task name may repeat under
 * different sources, but each pair occurs only once, and TaskDescription is optional.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AuditLogTasks")]
[PrimaryKey("SourceName", "TaskName")]
public partial class AuditLogTasksEntity
{
    [Key]
    [StringLength(100)]
    [Unicode(false)]
    public string SourceName { get; set; } = null!;

    [Key]
    [StringLength(100)]
    [Unicode(false)]
    public string TaskName { get; set; } = null!;

    [StringLength(100)]
    public string? TaskDescription { get; set; }
}
