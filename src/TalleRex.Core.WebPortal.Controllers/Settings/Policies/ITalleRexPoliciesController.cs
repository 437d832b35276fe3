namespace TalleRex.Core.WebPortal.Controllers.Settings.Policies
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
    using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ScheduledTasks;

    /// <summary>
    /// Actions of the WebPortal server's TalleRexPoliciesController, called by the client through its proxy.
    /// </summary>
    public interface ITalleRexPoliciesController
    {
        Task<TalleRexPolicyUi> GetTalleRexPolicySettings(int userId);

        Task<TalleRexPolicyUi> SaveTalleRexPolicySettings(int userId, TalleRexPolicyUi policyModel);

        Task<bool> HidePoliciesMenuForResellers();

        Task<ExternalLoginSettingsUi> GetExternalLoginSettings(int userId);

        Task<ExternalLoginSettingsUi> SaveExternalLoginSettings(int userId, ExternalLoginSettingsUi policyModel);

        Task<VerifiedIdSettingsUi> GetVerifiedIdSettings(int userId);

        Task<VerifiedIdSettingsUi> SaveVerifiedIdSettings(int userId, VerifiedIdSettingsUi policyModel);

        Task<BrandingPolicyUi> GetBrandingPolicySettings(int userId);

        Task<BrandingPolicyUi> SaveBrandingPolicySettings(int userId, BrandingPolicyUi policyModel);

        Task<BotPolicyUi> GetBotPolicySettings(int userId);

        Task<BotPolicyUi> SaveBotPolicySettings(int userId, BotPolicyUi policyModel);

        Task<McpServerPolicyUi> GetMcpServerPolicySettings(int userId);

        Task<McpServerPolicyUi> SaveMcpServerPolicySettings(int userId, McpServerPolicyUi policyModel);

        Task<CheckInPolicyUi> GetCheckInPolicySettings(int userId);

        Task<CheckInPolicyUi> SaveCheckInPolicySettings(int userId, CheckInPolicyUi policyModel);

        Task<JwtAuthPolicyUi> GetJwtAuthPolicySettings(int userId);

        Task<JwtAuthPolicyUi> SaveJwtAuthPolicySettings(int userId, JwtAuthPolicyUi policyModel);

        Task<MailchimpPolicyUi> GetMailchimpPolicySettings(int userId);

        Task<MailchimpPolicyUi> SaveMailchimpPolicySettings(int userId, MailchimpPolicyUi policyModel);

        Task<SubscriptionsPolicyUi> GetSubscriptionsPolicySettings(int userId);

        Task<SubscriptionsPolicyUi> SaveSubscriptionsPolicySettings(int userId, SubscriptionsPolicyUi policyModel);

        Task<CustomerAutomaticSignupPolicyUi> GetCustomerAutomaticSignupPolicySettings(int userId);

        Task<CustomerAutomaticSignupPolicyUi> SaveCustomerAutomaticSignupPolicySettings(int userId, CustomerAutomaticSignupPolicyUi policyModel);

        Task<KeyValueUi[]> GetHostingPlans(int userId, bool isAddon);

        Task<ConnectWisePolicyUi> GetConnectWisePolicy(int userId);

        Task<ConnectWisePolicyUi> SaveConnectWisePolicy(int userId, ConnectWisePolicyUi policy);

        Task<ChatBeaconPolicyUi> GetChatBeaconPolicy(int userId);

        Task<ChatBeaconPolicyUi> SaveChatBeaconPolicy(int userId, ChatBeaconPolicyUi policyModel);

        Task<ChatBeaconWebDavPortalPolicyUi> GetChatBeaconWebDavPolicy(int userId);

        Task<ChatBeaconWebDavPortalPolicyUi> SaveChatBeaconWebDavPolicy(int userId, ChatBeaconWebDavPortalPolicyUi policyModel);

        Task<DomainRegistrarPolicyUi> GetDomainRegistrarPolicy(int userId);

        Task<DomainRegistrarPolicyUi> SaveDomainRegistrarPolicy(int userId, DomainRegistrarPolicyUi policyModel);

        Task TestGoDaddySettings(int userId, GoDaddySettingsUi settingsModel);

        Task SaveSmileBackPolicy(int userId, SmileBackPolicyUi policy);

        Task<SmileBackPolicyUi> GetSmileBackPolicy(int userId);

        Task<byte[]> GetServiceTemplatesExcelData();

        Task<byte[]> GetCompanyTeamsExcelReport();

        Task<bool> SetCompanyTeamsExcelReport(byte[] report);

        Task<SpaceAddonsPolicyUi> GetSpaceAddonsPolicy(int userId);

        Task<SpaceAddonsPolicyUi> SaveSpaceAddonsPolicy(int userId, SpaceAddonsPolicyUi policyModel);

        Task<IpAddressesSyncPolicyUi> GetIpAddressesSyncPolicy(int userId);

        Task<IpAddressesSyncPolicyUi> SaveIpAddressesSyncPolicy(int userId, IpAddressesSyncPolicyUi policyModel);

        Task<byte[]> GetOpportunitiesTemplate();

        Task<bool> SetOpportunitiesExcelReport(byte[] report);

        Task<ScheduledTasksParametersPolicyUi> GetScheduledTasksParametersPolicySettings(int userId);

        Task<ScheduledTasksParametersPolicyUi> SaveSchaduledTasksParametersPolicySettings(int userId, ScheduledTasksParametersPolicyUi model);

        Task<UserAutomationIntegrationPolicyUi> GetUserAutomationIntegrationPolicySettings(int userId);

        Task<UserAutomationIntegrationPolicyUi> SaveUserAutomationIntegrationPolicySettings(int userId, UserAutomationIntegrationPolicyUi policyModel);

        Task<DnsCredentialsInfoUi> GetDnsCredentialsInfo(int userId);

        Task<DnsCredentialsInfoUi> SaveDnsCredentialsInfo(int userId, DnsCredentialsInfoUi model);

        Task<PortalLetsEncryptPolicyUi> GetPortalLetsEncryptPolicy(int userId);

        Task<PortalLetsEncryptPolicyUi> SavePortalLetsEncryptPolicy(int userId, PortalLetsEncryptPolicyUi policyModel);

        Task<List<PortalDiscoveryResultUi>> DiscoverPortalInstances(string iisSiteName);

        Task<PortalLetsEncryptInstallResultUi> InstallPortalLetsEncrypt(int serviceId, string iisSiteName, string primaryHost, string[] sans, string email, int httpsPort);

        Task StartPortalLetsEncryptBackground(int serviceId, string iisSiteName, string primaryHost, string[] sans, string email, int httpsPort);

        Task<PortalLetsEncryptInstallStatusUi> GetPortalLetsEncryptInstallStatus(int serviceId, string iisSiteName);
    }
}
