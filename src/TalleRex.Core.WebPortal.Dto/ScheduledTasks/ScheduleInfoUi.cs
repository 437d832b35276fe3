/*
 * Holds the editable settings of a schedule, with defaults that give a new schedule a daily,
 * enabled, normal-priority setup, and the task and parameter types it refers to. Timing can be
 * described by type, start, interval and time-window fields or by cron and end settings held as
 * strings; this class does not reconcile the two.
 */
namespace TalleRex.Core.WebPortal.Dto.ScheduledTasks;

public class ScheduleInfoUi
{
    public ScheduleTypeUi ScheduleType { get; set; } = ScheduleTypeUi.Daily;
    /// <summary>
    /// Enum name of ScheduleType, recomputed on each read.
    /// </summary>
    public string ScheduleTypeId => ScheduleType.ToString();
    public int ScheduleId { get; set; }
    public string TaskId { get; set; }
    public int PackageId { get; set; }
    public string ScheduleName { get; set; }
    /// <summary>
    /// The DateTime default converts implicitly to DateTimeOffset using the local machine's offset;
    /// FromTime and ToTime do the same and span 00:00:00 to 23:59:59.
    /// </summary>
    public DateTimeOffset StartTime { get; set; } = new DateTime(2000, 1, 1, 12, 0, 0);
    /// <summary>
    /// Evaluated per instance, so each new object takes the local time of its creation.
    /// </summary>
    public DateTime? StartDate { get; set; } = DateTime.Now;
    /// <summary>
    /// Interval and MaxExecutionTime both default to 3600.
    /// </summary>
    public int Interval { get; set; } = 3600;
    public DateTimeOffset FromTime { get; set; } = new DateTime(2000, 1, 1, 0, 0, 0);
    public DateTimeOffset ToTime { get; set; } = new DateTime(2000, 1, 1, 23, 59, 59);
    public int MonthDay { get; set; } = 1;
    public ScheduleWeekDaysUi WeekDays { get; set; } = ScheduleWeekDaysUi.Monday;
    public bool Enabled { get; set; } = true;
    public SchedulePriorityUi? Priority { get; set; } = SchedulePriorityUi.Normal;
    /// <summary>
    /// Nullable ToString gives an empty string when Priority is null, otherwise the enum name.
    /// </summary>
    public string PriorityId => Priority.ToString();
    public int MinimumRecordSeverityForSave { get; set; }
    public int MaxExecutionTime { get; set; } = 3600;
    public ScheduleTaskParameterInfoUi[] Parameters { get; set; }
    public int[] NotificationGroupIds { get; set; }
    public string EndDateType { get; set; }
    public string Day { get; set; }
    public string Month { get; set; }
    public string DayIncludeType { get; set; }
    public string CronExpression { get; set; }
    public string NearestCronExpressions { get; set; }
    public DateTime? EndDate { get; set; }
    public string Occurrences { get; set; }
    public string CronExpressionChangesWarning { get; set; }
}

/// <summary>
/// Describes a task a schedule can run, with the role id attached to it.
/// </summary>
public class ScheduleTaskInfoUi
{
    public string TaskId { get; set; }
    public string TaskType { get; set; }
    public int RoleId { get; set; }
    public string TaskName { get; set; }
}

/// <summary>
/// One parameter of a task, with its type as both an id string and an enum, its default and current
/// values, and whether it can be changed.
/// </summary>
public class ScheduleTaskParameterInfoUi
{
    public string TaskId { get; set; }
    public string ParameterId { get; set; }
    public string DataTypeId { get; set; }
    public ScheduleTaskParameterTypeUi DataType { get; set; }
    public string DefaultValue { get; set; }
    public string ParameterValue { get; set; }
    public bool IsWritable { get; set; }
}
