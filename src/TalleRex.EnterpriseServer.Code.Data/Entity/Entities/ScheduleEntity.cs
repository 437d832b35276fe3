using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>
/// A space's schedule: which task kind runs, when, and how its last run went; its task's own values are
/// ScheduleParameters rows. ScheduleTypeID and PriorityID hold the member names of ScheduleType and SchedulePriority.
/// </summary>
[Table("Schedule")]
[Index("PackageID", Name = "IX_Schedule_PackageID")]
public class ScheduleEntity
{
    [Key]
    public int ScheduleID { get; set; }

    [StringLength(100)]
    public string TaskID { get; set; }

    public int PackageID { get; set; }

    [StringLength(100)]
    public string? ScheduleName { get; set; }

    public string? Description { get; set; }

    [StringLength(50)]
    public string ScheduleTypeID { get; set; }

    public DateTimeOffset StartTime { get; set; }

    public DateTime? StartDate { get; set; }

    /// <summary>Seconds between the runs of an interval schedule.</summary>
    public int Interval { get; set; }

    public DateTimeOffset FromTime { get; set; }

    public DateTimeOffset ToTime { get; set; }

    public int MonthDay { get; set; }

    /// <summary>The ScheduleWeekDays flags of a weekly schedule.</summary>
    public int WeekDays { get; set; }

    public bool Enabled { get; set; }

    [StringLength(50)]
    public string? PriorityID { get; set; }

    public int MinimumRecordSeverityForSave { get; set; }

    /// <summary>Seconds a run may take before it is stopped; 0 for no limit.</summary>
    public int MaxExecutionTime { get; set; }

    public int HistoriesNumber { get; set; }

    public DateTimeOffset? NextRun { get; set; }

    public DateTimeOffset? LastRun { get; set; }

    public DateTimeOffset? LastFinish { get; set; }

    /// <summary>The AuditLogSeverity of the last run.</summary>
    public int LastResult { get; set; }

    /// <summary>The AuditLog record that holds the last run's log.</summary>
    public long LastResultID { get; set; }

    public int? SchedulerInstanceId { get; set; }

    [ForeignKey("TaskID")]
    [InverseProperty("Schedule")]
    public virtual ScheduleTasksEntity Task { get; set; }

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
