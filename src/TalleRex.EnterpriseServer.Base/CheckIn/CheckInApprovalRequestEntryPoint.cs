namespace TalleRex.EnterpriseServer.Base.CheckIn;

/// <summary>
/// One time entry point of an approval request.
/// </summary>
public class CheckInApprovalRequestEntryPoint
{
    public int Id { get; set; }
    public DateTimeOffset Date { get; set; }
    public string Type { get; set; }
    public string Site { get; set; }
    public string Comment { get; set; }
    public int? CustomerId { get; set; }
    public string CustomerName { get; set; }
    public List<string> Tickets { get; set; } = new List<string>();
    public string Username { get; set; }
    public string Email { get; set; }
    public int? EditorId { get; set; }
    public string EditorName { get; set; }
    public string Status { get; set; }
    public DateTimeOffset CreatedDate { get; set; }
    public DateTimeOffset UpdatedAt { get; set; }
    public DateTimeOffset LastUpdated { get; set; }
}
