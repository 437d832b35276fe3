using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("ScheduleTasks")]
public class ScheduleTasksEntity
{
    [Key]
    [StringLength(100)]
    public string TaskID { get; set; }

    /// <summary>The full name of the class that does the kind's work; empty while this server has none.</summary>
    [StringLength(100)]
    public string? TaskType { get; set; }

    /// <summary>The least privileged UserRole that may schedule the kind (User: everyone).</summary>
    public int RoleID { get; set; }

    [InverseProperty("Task")]
    public virtual ICollection<ScheduleEntity> Schedule { get; set; } = new List<ScheduleEntity>();

    [InverseProperty("Task")]
    public virtual ICollection<ScheduleTaskParametersEntity> ScheduleTaskParameters { get; set; } = new List<ScheduleTaskParametersEntity>();

    [InverseProperty("Task")]
    public virtual ICollection<ScheduleTaskViewConfigurationEntity> ScheduleTaskViewConfiguration { get; set; } = new List<ScheduleTaskViewConfigurationEntity>();
}
