namespace TalleRex.Core.WebPortal.Controllers.Settings.Policies
{

    using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.ExchangePolicies;

    /// <summary>
    /// Actions of the WebPortal server's HostedOrganizationPoliciesController, called by the client through its proxy.
    /// </summary>
    public interface IHostedOrganizationPoliciesController
    {
        Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.VeeamBackupReportPolicyUi> GetVeeamBackupReportPolicy(int userId);

        Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.VeeamBackupReportPolicyUi> SaveVeeamBackupReportPolicy(int userId, TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.VeeamBackupReportPolicyUi policy);

        Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.DeviceAutoDeepDivePolicyUi> GetDeviceAutoDeepDivePolicy(int userId);

        Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.DeviceAutoDeepDivePolicyUi> SaveDeviceAutoDeepDivePolicy(int userId, TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.DeviceAutoDeepDivePolicyUi policy);

        Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.AzureBackupReportPolicyUi> GetAzureBackupReportPolicy(int userId);

        Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.AzureBackupReportPolicyUi> SaveAzureBackupReportPolicy(int userId, TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.AzureBackupReportPolicyUi policy);

        Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.AzureSecurityPolicyUi> GetAzureSecurityPolicy(int userId);

        Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.AzureSecurityPolicyUi> SaveAzureSecurityPolicy(int userId, TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.AzureSecurityPolicyUi policy);

        Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.EDiscoveryPolicyUi> GetEDiscoveryPolicy(int userId);

        Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.EDiscoveryPolicyUi> SaveEDiscoveryPolicy(int userId, TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.EDiscoveryPolicyUi policy);

        Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.SecurityCompliancePolicyUi> GetSecurityCompliancePolicy(int userId);

        Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.SecurityCompliancePolicyUi> SaveSecurityCompliancePolicy(int userId, TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.SecurityCompliancePolicyUi policy);

        Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.SharePointPolicyUi> GetSharePointPolicy(int userId);

        Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.SharePointPolicyUi> SaveSharePointPolicy(int userId, TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.SharePointPolicyUi policy);

        Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.GlobalExchangeOnlineSecurityPolicyUi> GetGlobalExchangeOnlineSecurityPolicy(int userId);

        Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.GlobalExchangeOnlineSecurityPolicyUi> SaveGlobalExchangeOnlineSecurityPolicy(int userId, TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.GlobalExchangeOnlineSecurityPolicyUi policy);

        Task EnqueueReapplyGlobalSpamFilteringPolicy(int userId);

        Task<ExchangePolicyUi> GetHostedOrganizationPolicy(int userId);

        Task<ExchangePolicyUi> SaveHostedOrganizationPolicy(int userId, ExchangePolicyUi policy);
    }
}
