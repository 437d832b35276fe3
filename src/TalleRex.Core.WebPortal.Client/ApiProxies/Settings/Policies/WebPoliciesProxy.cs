/*
 * Implements IWebPoliciesController on the client by turning each call into a POST under
 * "Settings/Policies/WebPolicies/", with the final route segment taken from the interface member
 * name through nameof. Domain, FTP, mail and web policies share one shape: get sends userId alone,
 * and save sends userId with policyModel and returns the policy from the reply. The public suffix
 * list and PHP version calls take no input and post an empty object. The URL rewrite call posts a
 * rule array and returns no result. Each operation has a twin that also hands a cancellation token
 * and timeout to Post.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings.Policies
{
    public class WebPoliciesProxy : ProxyBase<IWebPoliciesController>, IWebPoliciesController
    {
        #region Constructors

        public WebPoliciesProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
        {
        }

        #endregion


        #region Domain Policy

        public async Task<DomainPolicyUi> GetDomainPolicySettings(int userId)
        {
            // userId goes out as the whole body, not as a named field.
            return await Post<DomainPolicyUi>("Settings/Policies/WebPolicies/" + nameof(IWebPoliciesController.GetDomainPolicySettings), userId);
        }

        public async Task<DomainPolicyUi> GetDomainPolicySettings(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            // Only the extra cancellation token and timeout differ from the short form; the route
            // and body are identical.
            return await Post<DomainPolicyUi>("Settings/Policies/WebPolicies/" + nameof(IWebPoliciesController.GetDomainPolicySettings), userId, cancellationToken, timeout);
        }

        public async Task<DomainPolicyUi> SaveDomainPolicySettings(int userId, DomainPolicyUi policyModel)
        {
            // The anonymous object names its fields after the parameters, which gives a body with
            // userId and policyModel.
            return await Post<DomainPolicyUi>("Settings/Policies/WebPolicies/" + nameof(IWebPoliciesController.SaveDomainPolicySettings), new { userId, policyModel });
        }

        public async Task<DomainPolicyUi> SaveDomainPolicySettings(int userId, DomainPolicyUi policyModel, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<DomainPolicyUi>("Settings/Policies/WebPolicies/" + nameof(IWebPoliciesController.SaveDomainPolicySettings), new { userId, policyModel }, cancellationToken, timeout);
        }


        #endregion

        #region Public Suffix List (PSL)

        public async Task<PublicSuffixListInfoUi> GetPublicSuffixListInfo()
        {
            // GetPublicSuffixListInfo needs no user or other input, so an empty object is passed
            // as the body argument that Post requires.
            return await Post<PublicSuffixListInfoUi>("Settings/Policies/WebPolicies/" + nameof(IWebPoliciesController.GetPublicSuffixListInfo), new { });
        }

        public async Task<PublicSuffixListInfoUi> GetPublicSuffixListInfo(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<PublicSuffixListInfoUi>("Settings/Policies/WebPolicies/" + nameof(IWebPoliciesController.GetPublicSuffixListInfo), new { }, cancellationToken, timeout);
        }

        public async Task<PublicSuffixSyncResultUi> SyncPublicSuffixList()
        {
            // SyncPublicSuffixList is also called with an empty body. The proxy does nothing
            // itself and only returns the PublicSuffixSyncResultUi that Post yields.
            return await Post<PublicSuffixSyncResultUi>("Settings/Policies/WebPolicies/" + nameof(IWebPoliciesController.SyncPublicSuffixList), new { });
        }

        public async Task<PublicSuffixSyncResultUi> SyncPublicSuffixList(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<PublicSuffixSyncResultUi>("Settings/Policies/WebPolicies/" + nameof(IWebPoliciesController.SyncPublicSuffixList), new { }, cancellationToken, timeout);
        }

        #endregion


        #region FTP Policy

        public async Task<FtpPolicyUi> GetFtpPolicySettings(int userId)
        {
            // The FTP getter repeats the domain pattern, so the route is
            // "Settings/Policies/WebPolicies/GetFtpPolicySettings" with userId as the body.
            return await Post<FtpPolicyUi>("Settings/Policies/WebPolicies/" + nameof(IWebPoliciesController.GetFtpPolicySettings), userId);
        }

        public async Task<FtpPolicyUi> GetFtpPolicySettings(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<FtpPolicyUi>("Settings/Policies/WebPolicies/" + nameof(IWebPoliciesController.GetFtpPolicySettings), userId, cancellationToken, timeout);
        }

        public async Task<FtpPolicyUi> SaveFtpPolicySettings(int userId, FtpPolicyUi policyModel)
        {
            // The save returns the FtpPolicyUi from the reply, which callers can use in place of
            // the object they passed in.
            return await Post<FtpPolicyUi>("Settings/Policies/WebPolicies/" + nameof(IWebPoliciesController.SaveFtpPolicySettings), new { userId, policyModel });
        }

        public async Task<FtpPolicyUi> SaveFtpPolicySettings(int userId, FtpPolicyUi policyModel, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<FtpPolicyUi>("Settings/Policies/WebPolicies/" + nameof(IWebPoliciesController.SaveFtpPolicySettings), new { userId, policyModel }, cancellationToken, timeout);
        }

        #endregion


        #region Mail Policy

        public async Task<MailPolicyUi> GetMailPolicySettings(int userId)
        {
            // The mail policy follows the same get shape, with userId posted bare.
            return await Post<MailPolicyUi>("Settings/Policies/WebPolicies/" + nameof(IWebPoliciesController.GetMailPolicySettings), userId);
        }

        public async Task<MailPolicyUi> GetMailPolicySettings(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<MailPolicyUi>("Settings/Policies/WebPolicies/" + nameof(IWebPoliciesController.GetMailPolicySettings), userId, cancellationToken, timeout);
        }

        public async Task<MailPolicyUi> SaveMailPolicySettings(int userId, MailPolicyUi policyModel)
        {
            return await Post<MailPolicyUi>("Settings/Policies/WebPolicies/" + nameof(IWebPoliciesController.SaveMailPolicySettings), new { userId, policyModel });
        }

        public async Task<MailPolicyUi> SaveMailPolicySettings(int userId, MailPolicyUi policyModel, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<MailPolicyUi>("Settings/Policies/WebPolicies/" + nameof(IWebPoliciesController.SaveMailPolicySettings), new { userId, policyModel }, cancellationToken, timeout);
        }

        #endregion


        #region Web Policy

        public async Task<WebPolicyUi> GetWebPolicySettings(int userId)
        {
            return await Post<WebPolicyUi>("Settings/Policies/WebPolicies/" + nameof(IWebPoliciesController.GetWebPolicySettings), userId);
        }

        public async Task<WebPolicyUi> GetWebPolicySettings(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<WebPolicyUi>("Settings/Policies/WebPolicies/" + nameof(IWebPoliciesController.GetWebPolicySettings), userId, cancellationToken, timeout);
        }

        public async Task<WebPolicyUi> SaveWebPolicySettings(int userId, WebPolicyUi policyModel)
        {
            // The web policy save sends the fields userId and policyModel and returns the
            // WebPolicyUi from the reply.
            return await Post<WebPolicyUi>("Settings/Policies/WebPolicies/" + nameof(IWebPoliciesController.SaveWebPolicySettings), new { userId, policyModel });
        }

        public async Task<WebPolicyUi> SaveWebPolicySettings(int userId, WebPolicyUi policyModel, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<WebPolicyUi>("Settings/Policies/WebPolicies/" + nameof(IWebPoliciesController.SaveWebPolicySettings), new { userId, policyModel }, cancellationToken, timeout);
        }

        public async Task<KeyValueUi[]> GetAllPhpVersions()
        {
            // GetAllPhpVersions takes no input and returns KeyValueUi pairs. The proxy does no
            // sorting or filtering, so the order and content are exactly what Post returns.
            return await Post<KeyValueUi[]>("Settings/Policies/WebPolicies/" + nameof(IWebPoliciesController.GetAllPhpVersions), new { });
        }

        public async Task<KeyValueUi[]> GetAllPhpVersions(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<KeyValueUi[]>("Settings/Policies/WebPolicies/" + nameof(IWebPoliciesController.GetAllPhpVersions), new { }, cancellationToken, timeout);
        }

        public async Task AddAplyUrlRewriteForAllWebsitesSchedule(UrlRewriteRuleUi[] rules)
        {
            // The rules array itself is the body, not wrapped in an object, and the proxy passes
            // it to Post without checking for null or empty.
            await Post("Settings/Policies/WebPolicies/" + nameof(IWebPoliciesController.AddAplyUrlRewriteForAllWebsitesSchedule), rules);
        }

        public async Task AddAplyUrlRewriteForAllWebsitesSchedule(UrlRewriteRuleUi[] rules, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            // Like the short form, this overload returns no value, so completion of the task is
            // the only outcome the caller sees.
            await Post("Settings/Policies/WebPolicies/" + nameof(IWebPoliciesController.AddAplyUrlRewriteForAllWebsitesSchedule), rules, cancellationToken, timeout);
        }

        #endregion
    }
}
