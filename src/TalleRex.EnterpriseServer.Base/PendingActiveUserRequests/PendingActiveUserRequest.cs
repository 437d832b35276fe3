namespace TalleRex.EnterpriseServer.Base.PendingActiveUserRequests;

/// <summary>
/// A request about an organization user that waits for (or got) approval, as listed for the organization.
/// </summary>
public class PendingActiveUserRequest
{
    public int Id { get; set; }
    public ActiveUserRequestType Type { get; set; }
    public ActiveUserRequestSource Source { get; set; }
    public string Organization { get; set; }
    public string Username { get; set; }
    public string Email { get; set; }
    public string SubmittedBy { get; set; }
    public DateTimeOffset CreatedDate { get; set; }
    public ActiveUserRequestStatus Status { get; set; }
    public DateTimeOffset? ProcessedDate { get; set; }
    public string ProcessedBy { get; set; }
    public DateTimeOffset? ActivationDate { get; set; }
    public DateTimeOffset? ScheduledDisableDate { get; set; }
}
