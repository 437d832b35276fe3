namespace TalleRex.EnterpriseServer.Base.CheckIn;

/// <summary>
/// The hours and entry points of one day of an overtime request's week.
/// </summary>
public class CheckInApprovalDaySummary
{
    public DateTime Date { get; set; }
    public DayOfWeek DayOfWeek { get; set; }
    public double TotalHours { get; set; }
    public string Status { get; set; }
    public bool HasPendingApproval { get; set; }
    public int EntryCount { get; set; }
    public List<CheckInApprovalRequestEntryPoint> EntryPoints { get; set; } = new List<CheckInApprovalRequestEntryPoint>();
}
