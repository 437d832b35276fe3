/*
 * Shared schedule settings for emailed reports: schedule id, recipient email, start time, week or
 * month day, schedule type, notification groups and report identity.
 */
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;

namespace TalleRex.Core.WebPortal.Dto.EnterpriseStorage;

public class ReportScheduleModel
{
    public int ScheduleId { get; set; }
    public string? Email { get; set; }
    public bool EnableSchedule { get; set; }
    public DateTimeOffset StartTime { get; set; }
    public ScheduleWeekDaysUi? WeekDay { get; set; }
    public int MonthDay { get; set; }
    /// <summary>
    /// Defaults to Monthly, so a new model is monthly unless the caller changes it.
    /// </summary>
    public ScheduleTypeUi? ScheduleType { get; set; } = ScheduleTypeUi.Monthly;
    /// <summary>
    /// Starts as an empty array, so it is never null on a new instance.
    /// </summary>
    public int[] NotificationGroupIds { get; set; } = [];
    public string? ReportId { get; set; }
    public string? ReportName { get; set; }
    /// <summary>
    /// Held as a string, not a bool, so callers read its text.
    /// </summary>
    public string? SortDirectionDescending { get; set; }
}
