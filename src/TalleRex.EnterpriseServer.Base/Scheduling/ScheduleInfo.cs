namespace TalleRex.EnterpriseServer.Base.Scheduling;

/// <summary>
/// A schedule: which task runs for which package, when and how often, with its parameters, state and last result.
/// </summary>
public class ScheduleInfo
{
    public int ScheduleId { get; set; }
    public string TaskId { get; set; }
    public int PackageId { get; set; }
    public string ScheduleName { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string ScheduleDescription { get; set; }
    /// <summary>
    /// The stored ScheduleTypeId read as its member (the ids are the members' names, as ScheduleInfoUi.ScheduleTypeId
    /// writes them); setting it sets the id.
    /// </summary>
    public ScheduleType ScheduleType
    {
        get => Enum.TryParse(ScheduleTypeId, out ScheduleType type) ? type : default;
        set => ScheduleTypeId = value.ToString();
    }
    public string ScheduleTypeId { get; set; }
    public string ScheduleTypeName { get; set; }
    public DateTimeOffset StartTime { get; set; }
    public DateTime? StartDate { get; set; }
    public int Interval { get; set; }
    public DateTimeOffset FromTime { get; set; }
    public DateTimeOffset ToTime { get; set; }
    public int MonthDay { get; set; }
    public ScheduleWeekDays WeekDays { get; set; }
    public string SetupMonthDays { get; set; }
    public bool Enabled { get; set; }
    public SchedulePriority Priority { get; set; }
    public string PriorityId { get; set; }
    public string PriorityName { get; set; }
    public int MinimumRecordSeverityForSave { get; set; }
    public int MaxExecutionTime { get; set; }
    public int ScheduleTimeout { get; set; }
    public ScheduleTaskParameterInfo[] Parameters { get; set; }
    public int[] NotificationGroupIds { get; set; }
    public string NotificationGroups { get; set; }
    public DateTimeOffset? NextRun { get; set; }
    public DateTimeOffset? LastRun { get; set; }
    public long LastResultId { get; set; }
    public int LastResult { get; set; }
    public ScheduleStatus Status { get; set; }
    public ScheduleStatus PreviousState { get; set; }
    public bool HasChanges { get; set; }
    public int HistoriesNumber { get; set; }
    public int UserId { get; set; }
    public string Username { get; set; }
    public string PackageName { get; set; }
    public string ServerName { get; set; }
    public string ScheduleTaskName { get; set; }
    public string TaskType { get; set; }
    public int RoleId { get; set; }
    public bool NotifyOnlyOnErrors { get; set; }
    public bool NotifyNever { get; set; }
    public int PackageReportParameterId { get; set; }
    public string ReportTemplate { get; set; }
    public string ReportName { get; set; }
}
