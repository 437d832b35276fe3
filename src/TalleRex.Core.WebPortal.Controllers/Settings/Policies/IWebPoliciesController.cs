namespace TalleRex.Core.WebPortal.Controllers.Settings.Policies
{

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies;
    using TalleRex.Core.WebPortal.Dto.Web;

    /// <summary>
    /// Actions of the WebPortal server's WebPoliciesController, called by the client through its proxy.
    /// </summary>
    public interface IWebPoliciesController
    {
        Task<DomainPolicyUi> GetDomainPolicySettings(int userId);

        Task<DomainPolicyUi> SaveDomainPolicySettings(int userId, DomainPolicyUi policyModel);

        Task<PublicSuffixListInfoUi> GetPublicSuffixListInfo();

        Task<PublicSuffixSyncResultUi> SyncPublicSuffixList();

        Task<FtpPolicyUi> GetFtpPolicySettings(int userId);

        Task<FtpPolicyUi> SaveFtpPolicySettings(int userId, FtpPolicyUi policyModel);

        Task<MailPolicyUi> GetMailPolicySettings(int userId);

        Task<MailPolicyUi> SaveMailPolicySettings(int userId, MailPolicyUi policyModel);

        Task<WebPolicyUi> GetWebPolicySettings(int userId);

        Task<WebPolicyUi> SaveWebPolicySettings(int userId, WebPolicyUi policyModel);

        Task<KeyValueUi[]> GetAllPhpVersions();

        Task AddAplyUrlRewriteForAllWebsitesSchedule(UrlRewriteRuleUi[] rules);
    }
}
