/*
 * Email security endpoints for signed-in callers. They fetch auth tickets, choose a report
 * frequency, switch email security and daily journal emails for groups of users, and list a
 * package's routes. Most actions forward to the email security, organizations, servers or Exchange
 * Online proxies and map the results. Only the route listing checks a peer permission, through
 * PeerRoleService.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Controllers.Shared.Mail;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.EmailSecurity;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.Providers.Base.EmailSecurity;

namespace TalleRex.Core.WebPortal.Server.Controllers.Shared.Mail
{
    [Authorize]
    [ApiController]
    [Route("api/Shared/Mail/[controller]/[action]")]
    public class EmailSecurityController: ControllerBaseExt, IEmailSecurityController
    {
        private readonly PeerRoleService _peerRoleService;
        
        public EmailSecurityController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, PeerRoleService peerRoleService)
            : base(proxies, authorizedUser)
        {
            _peerRoleService = peerRoleService;
        }
        
        [HttpPost]
        public async Task<EmailSecurityResultUi> GetAuthTicket(int packageId, EmailSecurityAuthType type, string id)
        {
            // The UI auth type is cast straight to EmailSecurityUserRole, so the two enums must
            // keep the same underlying values.
            var result = await Proxies.EmailSecurity.GetAuthticketAsync(packageId, (EmailSecurityUserRole)type, id);
            return WebMapper.ToEmailSecurityResultUi(result);

        }
        
        [HttpPost]
        public async Task<EmailSecurityRecipientProtectionReportFrequencyEnumUi> GetDefaultEmailSecurityRecipientProtectionReportFrequency(int itemId, int packageId)
        {
            var organizationGeneralSettings = await Proxies.Organizations.GetOrganizationGeneralSettingsAsync(itemId);
            // An organization-level frequency wins when settings exist and it is not None. If the
            // settings are missing or set to None, the package's daily journal frequency is used
            // instead. For example, organization None and package Weekly gives Weekly.
            if (organizationGeneralSettings != null && organizationGeneralSettings.EmailProtectionReportFrequency != EmailSecurityRecipientProtectionReportFrequencyEnum.None)
            {
                return WebMapper.ToEmailSecurityRecipientProtectionReportFrequencyEnumUi(organizationGeneralSettings.EmailProtectionReportFrequency);
            }

            // This fallback runs only when the organization gives no usable frequency, so the
            // servers proxy is not called otherwise.
            var dailyJournalEmailsSettingsFrequency =
                await Proxies.Servers.GetDailyJournalEmailsSettingsFrequencyAsync(packageId);
            return WebMapper.ToEmailSecurityRecipientProtectionReportFrequencyEnumUi(dailyJournalEmailsSettingsFrequency);
        }
        
        [HttpPost]
        public async Task SetEmailSecurityForMultipleUsers(int orgItemId, string[] userPrincipalNames, bool enabled,
            bool restoreDailyJournalEmailState)
        {
            // All arguments go through unchanged. Any check on the user names or the organization
            // item is left to the proxy.
            await Proxies.ExchangeOnline.SetEmailSecurityForMultipleUsersAsync(orgItemId, userPrincipalNames, enabled, restoreDailyJournalEmailState);
        }
        
        [HttpPost]
        public async Task SetDailyJournalEmailForMultipleUsers(int orgItemId, string[] userPrincipalNames, bool enabled,
            EmailSecurityRecipientProtectionReportFrequencyEnumUi frequencyUi)
        {
            // Turning the feature off always sends None, whatever frequency the client passed, so
            // a disabled state never keeps a stale frequency.
            if (!enabled)
                frequencyUi = EmailSecurityRecipientProtectionReportFrequencyEnumUi.None;
            var frequency = WebMapper.ToEmailSecurityRecipientProtectionReportFrequencyEnum(frequencyUi);
            await Proxies.ExchangeOnline.SetDailyJournalEmailForMultipleUsersAsync(orgItemId, userPrincipalNames, enabled, frequency);
        }
        
        /// <summary>
        /// Return email security routes, skipping those with empty names
        /// </summary>
        [HttpPost]
        public async Task<IReadOnlyCollection<EmailSecurityRouteInfo>> GetEmailSecurityRoutesByPackageId(int packageId)
        {
            // Without the view permission the caller gets an empty list rather than an error, and
            // the proxy is never called.
            var canView = await _peerRoleService.HasPerm(PeerPerm.AT_View_email_security);
            if (canView == false)
            {
                return [];
            }

            var emailSecurityRoutes = await Proxies.EmailSecurity.GetEmailSecurityRoutesByPackageIdAsync(packageId);
            // A null result from the proxy is also answered with an empty list.
            if (emailSecurityRoutes == null)
            {
                return [];
            }
            
            // Keying by route name removes duplicates. TryAdd keeps the first route with a given
            // name and drops later ones, so routes A, A, B give the first A and B.
            var result = new Dictionary<string, EmailSecurityRouteInfo>();
            foreach (var e in emailSecurityRoutes)
            {
                // IsNullOrEmpty also skips routes whose name is null.
                if (!string.IsNullOrEmpty(e.Name))
                {
                    result.TryAdd(e.Name, new()
                    {
                        Id = e.ID,
                        Name = e.Name,
                        DisplayName = e.Type,
                        Route = e.Route,
                        UserId = e.UserId,
                        Username = e.Username,
                        RouteType = (Dto.Shared.Mail.EmailSecurityType)e.RouteType,
                        RequireTls = e.RequireTls,
                        AuthUsername = e.AuthUsername,
                        Port = e.Port,
                        MaxMessageSize = e.MaxMessageSize
                    });
                }
            }
            
            // The order of Dictionary values is not guaranteed to match the order the proxy
            // returned.
            return result.Values;
        }
    }
}
