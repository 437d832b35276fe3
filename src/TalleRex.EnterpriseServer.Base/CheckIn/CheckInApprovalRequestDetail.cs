namespace TalleRex.EnterpriseServer.Base.CheckIn;

/// <summary>
/// An approval request with its entry points and, for overtime, its week per day.
/// </summary>
public class CheckInApprovalRequestDetail
{
    public int Id { get; set; }
    public string Username { get; set; }
    public string Email { get; set; }
    public CheckInApprovalRequestType Type { get; set; }
    public string Status { get; set; }
    public DateTimeOffset CreatedDate { get; set; }
    public DateTimeOffset UpdatedAt { get; set; }
    public DateTime? ApprovalDate { get; set; }
    public string ApprovedBy { get; set; }
    public double? HoursFrom { get; set; }
    public double? HoursTo { get; set; }
    public DateTime? WeekRangeStart { get; set; }
    public DateTime? WeekRangeEnd { get; set; }
    public double FinalWeeklyTotal { get; set; }
    public double OvertimeTotal { get; set; }
    public List<CheckInApprovalDaySummary> DaySummaries { get; set; } = new List<CheckInApprovalDaySummary>();
    public List<CheckInApprovalRequestEntryPoint> EntryPoints { get; set; } = new List<CheckInApprovalRequestEntryPoint>();
}
