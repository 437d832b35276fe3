namespace TalleRex.EnterpriseServer.Base.CheckIn;

/// <summary>
/// One approval request (a change or overtime) of the check-in approval history.
/// </summary>
public class CheckInApprovalHistoryItem
{
    public int Id { get; set; }
    public string Username { get; set; }
    public string Email { get; set; }
    public CheckInApprovalRequestType Type { get; set; }
    public DateTimeOffset? DateTimeEntry { get; set; }
    public double? HoursFrom { get; set; }
    public double? HoursTo { get; set; }
    public DateTime? WeekRangeStart { get; set; }
    public DateTime? WeekRangeEnd { get; set; }
    public string Status { get; set; }
    public DateTimeOffset CreatedDate { get; set; }
    public DateTimeOffset UpdatedAt { get; set; }
    public string ApprovedBy { get; set; }
    public DateTime? ApprovalDate { get; set; }
    public string Customer { get; set; }
    public string Site { get; set; }
    public string Tickets { get; set; }
    public string Reason { get; set; }
    public double FinalWeeklyTotal { get; set; }
    public double OvertimeTotal { get; set; }
    public List<CheckInApprovalDaySummary> DaySummaries { get; set; } = new List<CheckInApprovalDaySummary>();
    public List<CheckInApprovalRequestEntryPoint> EntryPoints { get; set; } = new List<CheckInApprovalRequestEntryPoint>();
}
