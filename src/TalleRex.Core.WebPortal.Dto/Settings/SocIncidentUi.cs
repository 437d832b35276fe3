/*
 * An incident for an organization, with an optional ticket, investigation text, its update time
 * and its email action requests.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings;

public class SocIncidentUi
{
    public int ItemId { get; set; }
    public string OrganizationName { get; set; }
    public int? TicketId { get; set; }
    public string TicketUrl { get; set; }
    public string Investigation { get; set; }
    public DateTime? InvestigationUpdatedUtc { get; set; }
    /// <summary>
    /// Defaults to an empty array, so it is not null unless null is assigned.
    /// </summary>
    public EmailActionApprovalUi[] Requests { get; set; } = Array.Empty<EmailActionApprovalUi>();
}
