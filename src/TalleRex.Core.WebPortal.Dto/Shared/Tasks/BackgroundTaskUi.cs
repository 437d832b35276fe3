using TalleRex.Core.WebPortal.Dto.AuditLog;

namespace TalleRex.Core.WebPortal.Dto.Shared.Tasks;

/// <summary>
/// A running or scheduled background task as the task pages show it; StartDate and Duration come formatted.
/// </summary>
public class BackgroundTaskUi
{
    public string TaskId { get; set; }
    public string TaskName { get; set; }
    public string TaskTitle { get; set; }
    public string ItemName { get; set; }
    public string StartDate { get; set; }
    public string Duration { get; set; }
    public int IndicatorCurrent { get; set; }
    public int IndicatorMaximum { get; set; }
    public BackgroundTaskStatusUi Status { get; set; }
    public bool Completed { get; set; }
    public AuditLogSeverityUi Severity { get; set; }
    public int ScheduleId { get; set; }
    public bool PauseAble { get; set; }
}
