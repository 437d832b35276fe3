using System.Linq;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.EmailSecurity;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.Providers.Base.EmailSecurity;

namespace TalleRex.EnterpriseServer.Code.EmailSecurity;

/// <summary>
/// Service that esEmailSecurityController passes its calls to; the Enterprise Server's business logic implements it.
/// </summary>
public interface IEmailSecurityController
{
    bool TestConnection(int serviceId, string schema, string url, string user, string password, bool useExistingPassword);
    int SetEmailSecurityRoute(EmailSecurityRoute emailSecurityRoute);
    EmailSecurityResult DeleteEmailSecurityRoute(int id);
    EmailSecurityResult CheckUseEmailSecurityRoute(int id);
    EmailSecurityRoute GetEmailSecurityRoute(int id);
    List<EmailSecurityRoute> GetEmailSecurityRoutes(int UserID);
    EmailSecurityResult GetAuthticket(int packageId, EmailSecurityUserRole role, string id);
    List<EmailSecurityRoute> GetEmailSecurityRoutesByPackageId(int packageId);
    string[] GetEmailSecurityMxHosts(int packageId);
    int GetEmailSecurityQuotaUsedValue(int packageId);
    int GetDailyJournalEmailQuotaUsedValue(int packageId);
    bool MailboxEmailSecurityEnabled(int itemId, int packageId, string emailAddress);
    bool MailboxDailyJournalEmailEnabled(int itemId, int packageId, string emailAddress);
}
