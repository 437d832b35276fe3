namespace TalleRex.EnterpriseServer.Base.GuardedActions;

/// <summary>
/// A request for approval of a guarded e-mail action (Action on Target) of an organization, and its decision.
/// </summary>
public class EmailActionApprovalInfo
{
    public int Id { get; set; }
    public int ItemId { get; set; }
    public string Action { get; set; }
    public string Target { get; set; }
    public string Summary { get; set; }
    public string RequestedReason { get; set; }
    public EmailActionApprovalStatus Status { get; set; }
    public string RequestedBy { get; set; }
    public int? TicketId { get; set; }
    public DateTime CreatedDateUtc { get; set; }
    public DateTime ExpiresAtUtc { get; set; }
    public int? DecidedByUserId { get; set; }
    public DateTime? DecidedDateUtc { get; set; }
    public string DecisionComment { get; set; }
}
