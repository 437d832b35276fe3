using TalleRex.EnterpriseServer.Base.EmailTriage;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.EnterpriseServer.DataBase;

namespace TalleRex.EnterpriseServer.Code.ExchangeOnline.EmailTriage;

/// <summary>
/// The investigation written for a SOC incident (a ConnectWise ticket of an organization), one a ticket, and the
/// ticket's link in ConnectWise, made from the administrator's ConnectWise policy as the risky users page makes it.
/// </summary>
public class SocIncidentInvestigationController(EnterpriseServerContext db, SecurityContext security, IOrganizationController orgs) : ISocIncidentInvestigationController
{
    private readonly EmailTriageService _triage = new(db, security, orgs);

    public void SaveSocIncidentInvestigation(int itemId, int ticketId, string investigation)
    {
        _triage.DemandOrg(itemId);
        var now = DateTime.UtcNow;
        var row = db.SocIncidentInvestigation.FirstOrDefault(i => i.ItemId == itemId && i.CwTicketId == ticketId);
        if (row == null)
            db.SocIncidentInvestigation.Add(row = new SocIncidentInvestigationEntity { ItemId = itemId, CwTicketId = ticketId, CreatedDateUtc = now });
        row.Investigation = investigation ?? "";
        row.WrittenBy = security.UserName ?? security.UserId.ToString();
        row.UpdatedDateUtc = now;
        db.SaveChanges();
    }

    public SocIncidentActionRequests ListSocIncidentActionRequests(int itemId, int ticketId)
    {
        _triage.DemandOrg(itemId);
        var row = db.SocIncidentInvestigation.FirstOrDefault(i => i.ItemId == itemId && i.CwTicketId == ticketId);
        var policy = UserSettingsStore.Load(db, MigrationManager.AdministratorUserId, UserSettings.CONNECT_WISE_POLICY);
        var apiUrl = policy[UserSettings.CONNECT_WISE_POLICY_API_URL];
        return new SocIncidentActionRequests
        {
            TicketUrl = string.IsNullOrWhiteSpace(apiUrl) ? null : string.Join('/', apiUrl.Split('/').Take(4))
                + $"/services/system_io/Service/fv_sr100_request.rails?service_recid={ticketId}&companyName={policy[UserSettings.CONNECT_WISE_POLICY_COMPANY_ID]}",
            Investigation = row == null ? null : new SocIncidentInvestigation { Investigation = row.Investigation, UpdatedDateUtc = row.UpdatedDateUtc }
        };
    }
}
