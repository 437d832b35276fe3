/*
 * Row and count types for scheduled task lists: each row gives a schedule's run times, state, last
 * result and the package and user it belongs to, and the count result tallies schedules by state
 * with completions per weekday.
 */
namespace TalleRex.Core.WebPortal.Dto.ScheduledTasks;

public class ScheduledTaskRow
{
    public int ScheduleId { get; set; }
    public string ScheduleName { get; set; }
    public DateTimeOffset? LastRun { get; set; }
    public DateTimeOffset? NextRun { get; set; }
    public bool Enabled { get; set; }
    public ScheduleStatusUi Status { get; set; }
    /// <summary>
    /// Typed as the enum here, whereas ScheduleInfoUi exposes ScheduleTypeId as a string.
    /// </summary>
    public ScheduleTypeUi ScheduleTypeId { get; set; }
    public ScheduleResultUi LastResult { get; set; }
    public int PackageId { get; set; }
    public string PackageName { get; set; }
    public int UserId { get; set; }
    public string Username { get; set; }
    public long? LastResultId { get; set; }
    public string EmailForSend { get; set; }
    public string NotificationGroups { get; set; }
    public string TaskType { get; set; }
    public string TaskId { get; set; }
}

public sealed class ScheduledTasksCountResultUi
{
    public int Total { get; set; }
    public int Running { get; set; }
    public int Failed { get; set; }
    public int Completed { get; set; }
    /// <summary>
    /// Keyed by DayOfWeek, so it holds at most seven entries.
    /// </summary>
    public IDictionary<DayOfWeek, int> CompletedForLastWeek { get; set; }
}
