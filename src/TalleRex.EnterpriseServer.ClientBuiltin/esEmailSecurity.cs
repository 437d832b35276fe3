/*
 * Exposes the email security operations of esEmailSecurityController as awaitable methods. The
 * constructor builds one controller from the injected IEmailSecurityController and
 * SecurityContext. Every method then passes its arguments unchanged to the matching synchronous
 * controller method inside Task.Run, so the blocking work runs on a thread-pool thread while the
 * caller awaits. The two route-listing methods copy the returned sequence into an array with LINQ
 * ToArray, and the rest return the controller's value as it is.
 */
using System.Linq;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.EmailSecurity;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.EmailSecurity;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.Providers.Base.EmailSecurity;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    public class esEmailSecurity
    {
        /// <summary>
        /// Created once per instance and shared by every method; it is the only state kept, so all
        /// calls on one instance reach the same controller and security context.
        /// </summary>
        private readonly esEmailSecurityController _base;

        public esEmailSecurity(IEmailSecurityController emailSecurityController,
            SecurityContext securityContext)
        {
            _base = new esEmailSecurityController(emailSecurityController, securityContext);
        }

        public async Task<bool> TestConnectionAsync(int serviceId, string schema, string url, string user, string password,
            bool useExistingPassword = false)
        {
            // useExistingPassword defaults to false, so callers that omit it pass false through to
            // the controller.
            return await Task.Run(() => _base.TestConnection(serviceId, schema, url, user, password, useExistingPassword));
        }

        public async Task<int> SetEmailSecurityRouteAsync(EmailSecurityRoute emailSecurityRoute)
        {
            return await Task.Run(() => _base.SetEmailSecurityRoute(emailSecurityRoute));
        }

        public async Task<EmailSecurityResult> DeleteEmailSecurityRouteAsync(int id)
        {
            return await Task.Run(() => _base.DeleteEmailSecurityRoute(id));
        }

        public async Task<EmailSecurityResult> CheckUseEmailSecurityRouteAsync(int id)
        {
            return await Task.Run(() => _base.CheckUseEmailSecurityRoute(id));
        }

        public async Task<EmailSecurityRoute> GetEmailSecurityRouteAsync(int id)
        {
            return await Task.Run(() => _base.GetEmailSecurityRoute(id));
        }

        public async Task<EmailSecurityRoute[]> GetEmailSecurityRoutesAsync(int UserID)
        {
            // ToArray runs after the await and materialises whatever sequence the controller
            // returns; if that result is null, ToArray throws ArgumentNullException to the caller.
            return (await Task.Run(() => _base.GetEmailSecurityRoutes(UserID))).ToArray();
        }

        public async Task<EmailSecurityResult> GetAuthticketAsync(int packageId, EmailSecurityUserRole role, string id)
        {
            return await Task.Run(() => _base.GetAuthticket(packageId, role, id));
        }

        public async Task<EmailSecurityRoute[]> GetEmailSecurityRoutesByPackageIdAsync(int packageId)
        {
            // Same array copy as GetEmailSecurityRoutesAsync, keyed by package instead of user.
            return (await Task.Run(() => _base.GetEmailSecurityRoutesByPackageId(packageId))).ToArray();
        }

        public async Task<string[]> GetEmailSecurityMxHostsAsync(int packageId)
        {
            return await Task.Run(() => _base.GetEmailSecurityMxHosts(packageId));
        }

        public async Task<int> GetEmailSecurityQuotaUsedValueAsync(int packageId)
        {
            return await Task.Run(() => _base.GetEmailSecurityQuotaUsedValue(packageId));
        }

        public async Task<int> GetDailyJournalEmailQuotaUsedValueAsync(int packageId)
        {
            return await Task.Run(() => _base.GetDailyJournalEmailQuotaUsedValue(packageId));
        }

        public async Task<bool> MailboxEmailSecurityEnabledAsync(int itemId, int packageId, string emailAddress)
        {
            return await Task.Run(() => _base.MailboxEmailSecurityEnabled(itemId, packageId, emailAddress));
        }

        public async Task<bool> MailboxDailyJournalEmailEnabledAsync(int itemId, int packageId, string emailAddress)
        {
            return await Task.Run(() => _base.MailboxDailyJournalEmailEnabled(itemId, packageId, emailAddress));
        }
    }
}
