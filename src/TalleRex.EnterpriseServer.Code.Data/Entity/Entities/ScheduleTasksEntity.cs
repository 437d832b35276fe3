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

    [InverseProperty("Task")]
    public virtual ICollection<ScheduleTaskParametersEntity> ScheduleTaskParameters { get; set; } = new List<ScheduleTaskParametersEntity>();

    [InverseProperty("Task")]
    public virtual ICollection<ScheduleTaskViewConfigurationEntity> ScheduleTaskViewConfiguration { get; set; } = new List<ScheduleTaskViewConfigurationEntity>();
}
