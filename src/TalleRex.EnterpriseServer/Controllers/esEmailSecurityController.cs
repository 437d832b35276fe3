using System.Linq;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.EmailSecurity;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.EmailSecurity;
using TalleRex.Providers.Base.EmailSecurity;

namespace TalleRex.EnterpriseServer.Controllers;

/// <summary>
/// Controller behind esEmailSecurity: passes each call on to the service that does the work, with the arguments as given.
/// The security context is taken as esEmailSecurity hands it over; the email security service does
/// its own access checks.
/// </summary>
public class esEmailSecurityController
{
    private readonly IEmailSecurityController _emailSecurityController;

    public esEmailSecurityController(IEmailSecurityController emailSecurityController, SecurityContext securityContext)
    {
        _emailSecurityController = emailSecurityController;
    }

    public bool TestConnection(int serviceId, string schema, string url, string user, string password, bool useExistingPassword) => _emailSecurityController.TestConnection(serviceId, schema, url, user, password, useExistingPassword);

    public int SetEmailSecurityRoute(EmailSecurityRoute emailSecurityRoute) => _emailSecurityController.SetEmailSecurityRoute(emailSecurityRoute);

    public EmailSecurityResult DeleteEmailSecurityRoute(int id) => _emailSecurityController.DeleteEmailSecurityRoute(id);

    public EmailSecurityResult CheckUseEmailSecurityRoute(int id) => _emailSecurityController.CheckUseEmailSecurityRoute(id);

    public EmailSecurityRoute GetEmailSecurityRoute(int id) => _emailSecurityController.GetEmailSecurityRoute(id);

    public List<EmailSecurityRoute> GetEmailSecurityRoutes(int UserID) => _emailSecurityController.GetEmailSecurityRoutes(UserID);

    public EmailSecurityResult GetAuthticket(int packageId, EmailSecurityUserRole role, string id) => _emailSecurityController.GetAuthticket(packageId, role, id);

    public List<EmailSecurityRoute> GetEmailSecurityRoutesByPackageId(int packageId) => _emailSecurityController.GetEmailSecurityRoutesByPackageId(packageId);

    public string[] GetEmailSecurityMxHosts(int packageId) => _emailSecurityController.GetEmailSecurityMxHosts(packageId);

    public int GetEmailSecurityQuotaUsedValue(int packageId) => _emailSecurityController.GetEmailSecurityQuotaUsedValue(packageId);

    public int GetDailyJournalEmailQuotaUsedValue(int packageId) => _emailSecurityController.GetDailyJournalEmailQuotaUsedValue(packageId);

    public bool MailboxEmailSecurityEnabled(int itemId, int packageId, string emailAddress) => _emailSecurityController.MailboxEmailSecurityEnabled(itemId, packageId, emailAddress);

    public bool MailboxDailyJournalEmailEnabled(int itemId, int packageId, string emailAddress) => _emailSecurityController.MailboxDailyJournalEmailEnabled(itemId, packageId, emailAddress);
}
