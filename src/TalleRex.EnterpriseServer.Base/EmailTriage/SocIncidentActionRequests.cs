namespace TalleRex.EnterpriseServer.Base.EmailTriage;

/// <summary>
/// The context of a SOC incident (a ticket of an organization): the ticket's link and its investigation.
/// </summary>
public class SocIncidentActionRequests
{
    public string TicketUrl { get; set; }
    public SocIncidentInvestigation Investigation { get; set; }
}
