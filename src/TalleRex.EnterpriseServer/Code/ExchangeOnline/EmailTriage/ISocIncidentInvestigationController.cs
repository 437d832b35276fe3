using TalleRex.EnterpriseServer.Base.EmailTriage;
using TalleRex.EnterpriseServer.Base.GuardedActions;

namespace TalleRex.EnterpriseServer.Code.ExchangeOnline.EmailTriage;

/// <summary>
/// The investigations of SOC incidents (tickets of an organization) and their action requests.
/// </summary>
public interface ISocIncidentInvestigationController
{
    void SaveSocIncidentInvestigation(int itemId, int ticketId, string investigation);
    SocIncidentActionRequests ListSocIncidentActionRequests(int itemId, int ticketId);
}
