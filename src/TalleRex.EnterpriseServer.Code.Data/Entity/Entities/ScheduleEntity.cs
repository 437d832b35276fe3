using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("Schedule")]
public class ScheduleEntity
{
    [Key]
    public int ScheduleID { get; set; }

    public int? SchedulerInstanceId { get; set; }

    /// <summary>
    /// Many-to-many with NotificationGroups through a join table EF Core creates; ScheduleId names
    /// this side's column there, NotificationGroupId the other.
    /// </summary>
    [ForeignKey("ScheduleId")]
    [InverseProperty("Schedule")]
    public virtual ICollection<NotificationGroupsEntity> NotificationGroup { get; set; } = new List<NotificationGroupsEntity>();

    [ForeignKey("SchedulerInstanceId")]
    [InverseProperty("Schedule")]
    public virtual SchedulerInstancesEntity? SchedulerInstance { get; set; }

    [InverseProperty("Schedule")]
    public virtual ICollection<ScheduleParametersEntity> ScheduleParameters { get; set; } = new List<ScheduleParametersEntity>();
}
