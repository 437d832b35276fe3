/*
 * A request to perform an email action on a target in an organization. It holds the reason, the
 * requester, an optional ticket, an expiry and the decision made on the request.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings;

public class EmailActionApprovalUi
{
    public int Id { get; set; }
    public int ItemId { get; set; }
    public string OrganizationName { get; set; }
    public string Action { get; set; }
    public string Target { get; set; }
    public string Summary { get; set; }
    public string RequestedReason { get; set; }
    /// <summary>
    /// Status is a plain int, and its values are not defined in this type.
    /// </summary>
    public int Status { get; set; }
    public string RequestedBy { get; set; }
    public int? TicketId { get; set; }
    public DateTime CreatedDateUtc { get; set; }
    public DateTime ExpiresAtUtc { get; set; }
    /// <summary>
    /// The decision fields are nullable, so a pending request can leave them null.
    /// </summary>
    public int? DecidedByUserId { get; set; }
    public DateTime? DecidedDateUtc { get; set; }
    public string DecisionComment { get; set; }
}
