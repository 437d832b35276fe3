namespace TalleRex.EnterpriseServer.Base.CheckIn;

/// <summary>
/// One point of a time entry: a check-in on customers and tickets, a lunch or the check-out.
/// </summary>
public class TimeEntryPoint
{
    public int Id { get; set; }
    public int TimeEntryId { get; set; }
    public TimeEntry TimeEntry { get; set; }
    public DateTimeOffset Date { get; set; }
    public TimeEntryPointType Type { get; set; }
    public Site Site { get; set; }
    public string IpAddress { get; set; }
    public string Comment { get; set; }
    public int? EditorId { get; set; }
    public string EditorName { get; set; }
    public string Editor { get; set; }
    public DateTimeOffset CreatedDate { get; set; }
    public DateTimeOffset UpdatedAt { get; set; }
    public DateTimeOffset LastUpdated { get; set; }
    public string Status { get; set; }
    public bool HasPendingApprovalRequest { get; set; }
    public bool HasDeclinedApprovalRequest { get; set; }
    public string ApprovalStatus { get; set; }
    public int? ApprovalRequestId { get; set; }
    public List<CheckInTicket> Tickets { get; set; } = new List<CheckInTicket>();
    public List<CheckInCustomer> Customers { get; set; } = new List<CheckInCustomer>();
}
