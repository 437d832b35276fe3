/*
 * Exposes authorized POST endpoints that read and save hosted-organization policy settings for a
 * given user id, each stored through UserSettingsService under its own UserSettings key. Every
 * Save method writes the policy under CurrentControl, then calls its matching Get method, so the
 * client receives the stored state rather than an echo of what it sent. The Exchange policy pair
 * also keeps the organization's additional groups in step with the Organizations proxy: reads
 * replace the groups with the live list, and saves add, rename or delete groups to match the
 * submitted list. One endpoint queues a one-off scheduled task through the Scheduler proxy instead
 * of touching settings.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.ExchangePolicies;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings.Policies
{
    /// <summary>
    /// The [action] token makes each public method its own route under the controller path, and
    /// every endpoint, reads included, accepts only POST.
    /// </summary>
    [Route("api/Settings/Policies/[controller]/[action]")]
    [ApiController]
    [Authorize]
    public class HostedOrganizationPoliciesController : ControllerBaseExt, IHostedOrganizationPoliciesController
    {
        /// <summary>
        /// Passed to every UpdateUserSettings call in this controller, so all saves are made under
        /// the same control regardless of which policy is written.
        /// </summary>
        private static Control CurrentControl => Control.UserAccountPolicySettings_EditSettings;
        private readonly UserSettingsService _userSettingsService;
        /// <summary>
        /// The proxy provider and authorized user go to ControllerBaseExt; the Proxies property
        /// used below comes from that base.
        /// </summary>
        public HostedOrganizationPoliciesController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, UserSettingsService userSettingsService) : base(proxies, authorizedUser)
        {
            _userSettingsService = userSettingsService;
        }

        #region Backup Report Policy - Veeam

        [HttpPost]
        public Task<VeeamBackupReportPolicyUi> GetVeeamBackupReportPolicy(int userId)
        {
            // Returns the service task directly without awaiting it; the caller's await surfaces
            // any failure.
            return _userSettingsService.GetUserSettings<VeeamBackupReportPolicyUi>(userId, UserSettings.DEVICE_BACKUP_REPORT_POLICY);
        }

        [HttpPost]
        public async Task<VeeamBackupReportPolicyUi> SaveVeeamBackupReportPolicy(int userId, VeeamBackupReportPolicyUi policy)
        {
            await _userSettingsService.UpdateUserSettings(userId, UserSettings.DEVICE_BACKUP_REPORT_POLICY, policy, CurrentControl);
            // Re-reading after the update makes the response reflect what the service actually
            // stored.
            var response = await GetVeeamBackupReportPolicy(userId);
            return response;
        }

        #endregion
        #region Auto DeepDive - Veeam

        [HttpPost]
        public Task<DeviceAutoDeepDivePolicyUi> GetDeviceAutoDeepDivePolicy(int userId)
        {
            return _userSettingsService.GetUserSettings<DeviceAutoDeepDivePolicyUi>(userId, UserSettings.DEVICE_AUTO_DEEPDIVE_POLICY);
        }

        [HttpPost]
        public async Task<DeviceAutoDeepDivePolicyUi> SaveDeviceAutoDeepDivePolicy(int userId, DeviceAutoDeepDivePolicyUi policy)
        {
            await _userSettingsService.UpdateUserSettings(userId, UserSettings.DEVICE_AUTO_DEEPDIVE_POLICY, policy, CurrentControl);
            var response = await GetDeviceAutoDeepDivePolicy(userId);
            return response;
        }

        #endregion
        #region Backup Report Policy - Azure

        [HttpPost]
        public Task<AzureBackupReportPolicyUi> GetAzureBackupReportPolicy(int userId)
        {
            return _userSettingsService.GetUserSettings<AzureBackupReportPolicyUi>(userId, UserSettings.AZURE_BACKUP_REPORT_POLICY);
        }

        [HttpPost]
        public async Task<AzureBackupReportPolicyUi> SaveAzureBackupReportPolicy(int userId, AzureBackupReportPolicyUi policy)
        {
            await _userSettingsService.UpdateUserSettings(userId, UserSettings.AZURE_BACKUP_REPORT_POLICY, policy, CurrentControl);
            var response = await GetAzureBackupReportPolicy(userId);
            return response;
        }

        #endregion

        #region Manage Security - Azure
        [HttpPost]
        public Task<AzureSecurityPolicyUi> GetAzureSecurityPolicy(int userId)
        {
            return _userSettingsService.GetUserSettings<AzureSecurityPolicyUi>(userId, UserSettings.AZURE_SECURITY_POLICY);
        }

        [HttpPost]
        public async Task<AzureSecurityPolicyUi> SaveAzureSecurityPolicy(int userId, AzureSecurityPolicyUi policy)
        {
            await _userSettingsService.UpdateUserSettings(userId, UserSettings.AZURE_SECURITY_POLICY, policy, CurrentControl);
            var response = await GetAzureSecurityPolicy(userId);
            return response;
        }

        #endregion

        #region Manage E-Discovery

        [HttpPost]
        public Task<EDiscoveryPolicyUi> GetEDiscoveryPolicy(int userId)
        {
            return _userSettingsService.GetUserSettings<EDiscoveryPolicyUi>(userId, UserSettings.EDISCOVERY_POLICY);
        }

        [HttpPost]
        public async Task<EDiscoveryPolicyUi> SaveEDiscoveryPolicy(int userId, EDiscoveryPolicyUi policy)
        {
            await _userSettingsService.UpdateUserSettings(userId, UserSettings.EDISCOVERY_POLICY, policy, CurrentControl);
            var response = await GetEDiscoveryPolicy(userId);
            return response;
        }

        #endregion

        #region Manage Security & Compliance Users

        [HttpPost]
        public async Task<SecurityCompliancePolicyUi> GetSecurityCompliancePolicy(int userId)
        {
            // Same read path as the other Get methods, only awaited locally before returning.
            var response = await _userSettingsService.GetUserSettings<SecurityCompliancePolicyUi>(userId, UserSettings.SECURITY_COMPLIANCE_POLICY);
            return response;
        }

        [HttpPost]
        public async Task<SecurityCompliancePolicyUi> SaveSecurityCompliancePolicy(int userId, SecurityCompliancePolicyUi policy)
        {
            await _userSettingsService.UpdateUserSettings(userId, UserSettings.SECURITY_COMPLIANCE_POLICY, policy, CurrentControl);
            var response = await GetSecurityCompliancePolicy(userId);
            return response;
        }

        #endregion

        #region Manage SharePoint Access
        [HttpPost]
        public async Task<SharePointPolicyUi> GetSharePointPolicy(int userId)
        {
            var response = await _userSettingsService.GetUserSettings<SharePointPolicyUi>(userId, UserSettings.SHAREPOINT_POLICY);
            return response;
        }

        [HttpPost]
        public async Task<SharePointPolicyUi> SaveSharePointPolicy(int userId, SharePointPolicyUi policy)
        {
            await _userSettingsService.UpdateUserSettings(userId, UserSettings.SHAREPOINT_POLICY, policy, CurrentControl);
            var response = await GetSharePointPolicy(userId);
            return response;
        }
        #endregion

        #region Manage Global Exchange Online Security

        [HttpPost]
        public async Task<GlobalExchangeOnlineSecurityPolicyUi> GetGlobalExchangeOnlineSecurityPolicy(int userId)
        {
            var response = await _userSettingsService.GetUserSettings<GlobalExchangeOnlineSecurityPolicyUi>(userId, UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY);
            return response;
        }

        [HttpPost]
        public async Task<GlobalExchangeOnlineSecurityPolicyUi> SaveGlobalExchangeOnlineSecurityPolicy(int userId, GlobalExchangeOnlineSecurityPolicyUi policy)
        {
            await _userSettingsService.UpdateUserSettings(userId, UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY, policy, CurrentControl);
            var response = await GetGlobalExchangeOnlineSecurityPolicy(userId);
            return response;
        }

        [HttpPost]
        public async Task EnqueueReapplyGlobalSpamFilteringPolicy(int userId)
        {
            // Builds a schedule of type Once whose start time is one minute after the server's
            // local current time; the returned schedule id is not used further.
            var scheduleId = await Proxies.Scheduler.AddScheduleWithNoRestrictionsAsync(new ScheduleInfo
            {
                Parameters =
                [
                    new ScheduleTaskParameterInfo
                        {
                            // The parameter's TaskId matches the schedule's TaskId, and
                            // true.ToString() yields "True" as the parameter value.
                            TaskId = ScheduleTaskParamters.ReapplyGlobalSpamFilteringTask.ScheduleTaskId,
                            DataType = ScheduleTaskParameterType.Boolean,
                            ParameterId = "REMOVE_SCHEDULE_AFTER_EXECUTION",
                            ParameterValue = true.ToString()
                        }
                ],
                PackageId = 1,
                TaskId = ScheduleTaskParamters.ReapplyGlobalSpamFilteringTask.ScheduleTaskId,
                ScheduleName = "Reapply Global Spam Filtering Policy",
                ScheduleType = ScheduleType.Once,
                FromTime = new DateTime(2000, 1, 1, 0, 0, 0),
                ToTime = new DateTime(2000, 1, 1, 23, 59, 59),
                Interval = 3600,
                StartTime = DateTime.Now.AddMinutes(1),
                MaxExecutionTime = 86400,
                Priority = SchedulePriority.Normal,
                Enabled = true,
                MonthDay = 1,
                WeekDays = ScheduleWeekDays.Monday,
                HistoriesNumber = 0,
                NotificationGroupIds = []
            });
        }

        #endregion

        #region Manage Exchange Policy

        [HttpPost]
        public async Task<ExchangePolicyUi> GetHostedOrganizationPolicy(int userId)
        {
            // The settings key is not a UserSettings constant here but is fetched from the
            // Organizations proxy for this user, so two proxy calls happen before the settings
            // read.
            var exchangePolicy = await _userSettingsService.GetUserSettings<ExchangePolicyUi>(userId, await Proxies.Organizations.GetHostedOrganizationPolicyAsync(userId));
            var additionalGroups = await Proxies.Organizations.GetAdditionalGroupsAsync(userId);
            // Overwrites whatever groups came back with the stored settings with the live list,
            // each entry mapped by WebMapper.ToAdditionalGroupUi; this assumes OrgPolicy is
            // non-null.
            exchangePolicy.OrgPolicy.AdditionalGroups = additionalGroups.ToList(WebMapper.ToAdditionalGroupUi);
            return exchangePolicy;
        }

        [HttpPost]
        public async Task<ExchangePolicyUi> SaveHostedOrganizationPolicy(int userId, ExchangePolicyUi policy)
        {
            // A null body throws before anything is written, so no partial save occurs.
            ArgumentNullException.ThrowIfNull(policy, nameof(policy));
            await _userSettingsService.UpdateUserSettings(userId, UserSettings.EXCHANGE_POLICY, policy, CurrentControl);

            // When the organization policy is disabled, existing additional groups are left
            // exactly as they were, even if the submitted list differs.
            if (policy.OrgPolicy.Enable)
            {
                await UpdateAdditionalGroupsAsync(userId, policy.OrgPolicy.AdditionalGroups);
            }

            // Re-reading brings back the group list as stored after the sync, including the ids
            // given to newly added groups.
            var response = await GetHostedOrganizationPolicy(userId);
            return response;
        }

        /// <summary>
        /// For user id 1 the organizations of package 1 are read; for any other user the first
        /// package returned for that user is used. In both branches the first organization is
        /// returned, so an empty package or organization list throws an index error.
        /// </summary>
        private async Task<TalleRex.Providers.Base.HostedSolution.Organization> GetOrganizationByUserId(int userId)
        {
            var organizationService = Proxies.ExchangeServer;

            if (userId != 1)
            {
                var packages = await Proxies.Packages.GetPackagesAsync(userId);
                var organizations = await organizationService.GetExchangeOrganizationsAsync(packages[0].PackageId, false);

                return organizations[0];
            }
            else
            {
                var organizations = await organizationService.GetExchangeOrganizationsAsync(1, false);
                return organizations[0];
            }
        }

        /// <summary>
        /// Treats the submitted list as the desired final set. Example: existing ids {5, 7},
        /// submitted {5 renamed, 0 "Sales"}: group 5 is renamed, "Sales" is added, and 7 is deleted
        /// because no submitted entry carries its id.
        /// </summary>
        private async Task UpdateAdditionalGroupsAsync(int userId, List<Dto.Settings.Policies.HostedOrganization.ExchangePolicies.AdditionalGroupUi> groups)
        {
            // This snapshot is taken before any additions, which is what keeps newly added groups
            // out of the deletion pass below.
            var additionalGroups = await Proxies.Organizations.GetAdditionalGroupsAsync(userId);

            // Handle additions or updates
            foreach (var group in groups)
            {
                // A positive GroupId marks an existing group; zero or a negative id means the
                // entry is new.
                if (group.GroupId > 0)
                {
                    // A positive id that is not among the current groups, such as 9 in the
                    // example, is neither updated nor added, and it is silently dropped.
                    if (additionalGroups.Any(x => x.GroupId == group.GroupId))
                    {
                        await Proxies.Organizations.UpdateAdditionalGroupAsync(group.GroupId, group.GroupName);
                    }
                }
                else
                {
                    // New groups are created by owner user id and name only; any id the client
                    // sent is ignored.
                    await Proxies.Organizations.AddAdditionalGroupAsync(userId, group.GroupName);
                }
            }

            // Handle deletions
            var groupsToDelete = additionalGroups.Where(x => groups.TrueForAll(ad => ad.GroupId != x.GroupId));
            // The deletion set is evaluated here over the earlier snapshot, so it holds exactly
            // the current groups whose ids appear nowhere in the submitted list; submitting an
            // empty list deletes every existing group.
            foreach (var group in groupsToDelete)
            {
                await Proxies.Organizations.DeleteAdditionalGroupAsync(group.GroupId);
            }
        }

        #endregion
    }
}
