/*
 * Serves the organization general settings screen over HTTP POST actions, using the injected
 * proxies as the backend for reads, saves and schedules. The read action loads stored settings or
 * builds defaults, blanks stored key values while keeping exists flags, and then overlays
 * admin-level ticketing and automation policy values wherever the organization has not set its own
 * override. The save action normalizes the posted model, works out a key-change timestamp and
 * clears storage fields when storage is turned off. Other actions create, update or delete report
 * schedules, list migration targets and storage resources, and run two OAuth flows. Each OAuth
 * flow saves settings, hands out an authorization URL, and later reads the result from session
 * state under a caller-supplied key.
 */
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.GeneralSettings;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Google;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization;
using TalleRex.Core.WebPortal.Server.Services.Settings.Policies;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.EmailSecurity;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using TalleRex.Base.Access;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization
{
    /// <summary>
    /// Every action requires an authenticated caller and is reached under
    /// api/Organizations/Organization/OrganizationGeneralSettings/ followed by the action name; the
    /// backend calls go through the Proxies instance handed to the base class.
    /// </summary>
    [Authorize]
    [ApiController]
    [Route("api/Organizations/Organization/[controller]/[action]")]
    public class OrganizationGeneralSettingsController : ControllerBaseExt, IOrganizationGeneralSettingsController
    {
        /// <summary>
        /// Builds the ManageEngine authorization URL and completes the token exchange and
        /// refresh-token lookups; the field name is used as it stands everywhere.
        /// </summary>
        private readonly ManageEngineSdpService _manageEngingeSdpService;
        /// <summary>
        /// Builds the Google API authorization URL and completes that flow's code exchange and
        /// refresh-token lookups.
        /// </summary>
        private readonly GoogleApiService _googleApiService;
        /// <summary>
        /// Only used to check the WindowsSecurityAndOrchestration permission when deciding whether
        /// migration can be managed.
        /// </summary>
        private readonly PeerRoleService _peerRoleService;

        /// <summary>
        /// The proxies and authorized user go to the base class; the three services are only stored
        /// for use by the actions below.
        /// </summary>
        public OrganizationGeneralSettingsController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, ManageEngineSdpService manageEngingeSdpService, GoogleApiService googleApiService, PeerRoleService peerRoleService) : base(proxies, authorizedUser)
        {
            _manageEngingeSdpService = manageEngingeSdpService;
            _googleApiService = googleApiService;
            _peerRoleService = peerRoleService;
        }

        /// <summary>
        /// True only when the caller is an admin account and also holds the permission; because
        /// &amp;&amp; short-circuits, the peer role service is not queried for non-admins.
        /// </summary>
        private async Task<bool> CanManageMigrationAsync()
        {
            // Both results come from awaited backend checks, so each call of this method costs up
            // to two round trips.
            return await IsAdminAccountAsync() && await _peerRoleService.HasPerm(PeerPerm.WindowsSecurityAndOrchestration);
        }

        /// <summary>
        /// Returns the settings model for one organization; packageId is only used when nothing is
        /// stored, to read the email protection report frequency for the defaults.
        /// </summary>
        [HttpPost]
        public async Task<OrganizationGeneralSettingsUi> GetOrganizationGeneralSettings(int orgItemId, int packageId)
        {
            // A null result means the organization has no stored general settings, so the default
            // model below is returned instead of a mapped one.
            var generalSettings = await Proxies.Organizations.GetOrganizationGeneralSettingsExtendedAsync(orgItemId);
            if (generalSettings == null)
            {
                // One admin exchange policy object supplies both day-of-week defaults below.
                var policySendEmptyDistributionListsNotification = await Proxies.Users.GetAdminExchangePolicyAsync();
                var generalSettingsUi = new OrganizationGeneralSettingsUi();
                // Hide runs on the fresh model too, so both branches pass through it before the
                // response is sent.
                OrganizationGeneralSecrets.Hide(generalSettingsUi);
                generalSettingsUi.NotifyAboutEmptyDistributionListsAtDayOfWeek = GetPolicySettingSendEmptyDistributionListsNotificationToCustomerAtDayOfWeek(policySendEmptyDistributionListsNotification);
                generalSettingsUi.SendEmptyDistributionListsNotificationToGroupManagerAtDayOfWeek = GetPolicySettingSendEmptyDistributionListsNotificationToGroupManagerAtDayOfWeek(policySendEmptyDistributionListsNotification);
                generalSettingsUi.AdSyncDirection = ADSyncDirection.Bidirectional;
                // The backend returns a plain number that is cast straight to the frequency enum,
                // so the two must share the same numeric values.
                generalSettingsUi.EmailProtectionReportFrequency = (EmailSecurityRecipientProtectionReportFrequency)await Proxies.Servers.GetDailyJournalEmailsSettingsFrequencyAsync(packageId);
                // Both redirect URIs are built from the current request's scheme and host, so they
                // follow whatever host name the portal was reached on.
                generalSettingsUi.ManageEngineSdpAccountsServerRedirectUri = ManageEngineSdpService.GetManageEngineSdpApiRedirectUri(GetPortalUrl(Request));
                generalSettingsUi.GoogleDomainSharedContactsSyncRedirectUri = GoogleApiService.GetGoogleApiRedirectUri(GetPortalUrl(Request));
                // On a fresh model, the override flags these two helpers test are whatever the
                // constructor leaves them, and that decides which admin values are copied in.
                await PopulateConnectWisePolicyIntegrationSettings(generalSettingsUi);
                await PopulateAutomationIntegrationSettings(generalSettingsUi);
                generalSettingsUi.CanManageMigration = await CanManageMigrationAsync();
                return generalSettingsUi;
            }

            // The stored branch maps the backend settings first, because the later steps read
            // fields off the mapped model.
            var ui = WebMapper.ToOrganizationGeneralSettingsUi(generalSettings);
            // The exists flag is true when the backend reports an existing key or the mapped key
            // is non-empty; for example, a stored key of any length gives true even if
            // UseExistingAzureStorageAccountKey was false.
            ui.AzureStorageAccountKeyExists = (generalSettings.UseExistingAzureStorageAccountKey || !string.IsNullOrEmpty(ui.AzureStorageAccountKey));
            ui.UseExistingAzureStorageAccountKey = ui.AzureStorageAccountKeyExists;
            // The key value itself is blanked after the flag is computed, so the response only
            // tells the client that a key is present; swapping these two lines would always report
            // false for a mapped key.
            ui.AzureStorageAccountKey = string.Empty;
            // Same pattern as the storage key: compute exists from flag or value, mirror it into
            // UseExisting, then blank the value.
            ui.HuntressAccountKeyExists = (generalSettings.UseExistingHuntressAccountKey || !string.IsNullOrEmpty(ui.HuntressAccountKey));
            ui.UseExistingHuntressAccountKey = ui.HuntressAccountKeyExists;
            ui.HuntressAccountKey = string.Empty;
            ui.ManageEngineSdpAccountsServerRedirectUri = ManageEngineSdpService.GetManageEngineSdpApiRedirectUri(GetPortalUrl(Request));
            ui.GoogleDomainSharedContactsSyncRedirectUri = GoogleApiService.GetGoogleApiRedirectUri(GetPortalUrl(Request));
            // Storage is reported as enabled exactly when a resource id is stored; an empty or
            // null id gives false.
            ui.EnableAzureStorageAccount = !string.IsNullOrEmpty(ui.AzureStorageAccountResourceId);
            // Hide is applied after the keys are blanked and the derived fields are set.
            OrganizationGeneralSecrets.Hide(ui);
            // The manager row is only filled when an id is stored and the account lookup returns
            // something; a deleted account leaves ManagerAccount unset instead of failing.
            if (generalSettings.DefaultDistributionListManagerAccountId != null)
            {
                var managerAccount = await Proxies.ExchangeServer.GetAccountAsync(orgItemId, generalSettings.DefaultDistributionListManagerAccountId.Value);
                if (managerAccount != null)
                    ui.ManagerAccount = WebMapper.ToExchangeAccountRow(managerAccount);
            }

            // These run last so the override flags mapped from storage decide which admin policy
            // values are copied over the organization's own.
            await PopulateConnectWisePolicyIntegrationSettings(ui);
            await PopulateAutomationIntegrationSettings(ui);
            ui.CanManageMigration = await CanManageMigrationAsync();
            return ui;
        }

        /// <summary>
        /// Reads the customer day-of-week setting from the admin policy; a missing entry or an
        /// unparseable string falls back to the shared default constant.
        /// </summary>
        private static int GetPolicySettingSendEmptyDistributionListsNotificationToCustomerAtDayOfWeek(UserSettings adminUserSettings)
        {
            var dayOfWeekString = adminUserSettings[UserSettings.EXCHANGE_POLICY_SEND_EMPTY_DISTRIBUTION_LIST_NOTIFICATION_TO_CUSTOMER_AT_DAY_OF_WEEK_KEY];
            // Enum.TryParse accepts names such as "Friday" and numeric strings such as "5" (giving
            // 5), and also accepts out-of-range numbers, so "9" returns 9 instead of the default.
            if (dayOfWeekString != null && Enum.TryParse(dayOfWeekString, out DayOfWeek dayOfWeek))
            {
                return (int)dayOfWeek;
            }

            return UserSettings.ExchangePolicy_SendEmptyDistributionListsNotificationToCustomerAtDayOfWeek_DefaultValue;
        }

        /// <summary>
        /// Same lookup as the customer variant but for the group manager key, with its own default
        /// constant.
        /// </summary>
        private static int GetPolicySettingSendEmptyDistributionListsNotificationToGroupManagerAtDayOfWeek(UserSettings adminUserSettings)
        {
            var dayOfWeek = adminUserSettings[UserSettings.EXCHANGE_POLICY_SEND_EMPTY_DISTRIBUTION_LIST_NOTIFICATION_TO_GROUP_MANAGER_AT_DAY_OF_WEEK_KEY];
            if (dayOfWeek != null && Enum.TryParse(dayOfWeek, out DayOfWeek result))
            {
                return (int)result;
            }

            return UserSettings.ExchangePolicy_SendEmptyDistributionListsNotificationToGroupMaangerAtDayOfWeek_DefaultValue;
        }

        /// <summary>
        /// Copies the admin-level ticketing policy into the model one category at a time, and only
        /// for the categories whose override flag is false. A null admin policy leaves every field
        /// as it was.
        /// </summary>
        private async Task PopulateConnectWisePolicyIntegrationSettings(OrganizationGeneralSettingsUi generalSettingsUi)
        {
            var adminSettings = await Proxies.Users.GetAdminConnectWisePolicyAsync();
            if (adminSettings == null)
                return;

            // When the override flag is false, the organization's incident board, type, subtype,
            // budget hours and auto-close values are replaced by the admin ones; when it is true,
            // they are left as stored.
            if (!generalSettingsUi.ConnectWiseTicketIncidentOverrideGlobalPolicy)
            {
                generalSettingsUi.ConnectWiseTicketIncidentBoardName = adminSettings.TicketBoardName;
                generalSettingsUi.ConnectWiseTicketIncidentTypeName = adminSettings.TicketTypeName;
                generalSettingsUi.ConnectWiseTicketIncidentSubTypeName = adminSettings.TicketSubTypeName;
                generalSettingsUi.ConnectWiseTicketIncidentBudgetHours = adminSettings.TicketBudgetHours;
                generalSettingsUi.ConnectWiseTicketIncidentAutoCloseEnabled = adminSettings.TicketIncidentAutoCloseEnabled;
            }

            // Priority mappings have their own override flag, separate from the incident board
            // settings above, so either can be overridden alone.
            if (!generalSettingsUi.ConnectWiseTicketIncidentPriorityOverrideGlobalPolicy)
            {
                generalSettingsUi.ConnectWiseTicketIncidentPriorityInformational = adminSettings.TicketIncidentPriorityInformational;
                generalSettingsUi.ConnectWiseTicketIncidentPriorityLow = adminSettings.TicketIncidentPriorityLow;
                generalSettingsUi.ConnectWiseTicketIncidentPriorityMedium = adminSettings.TicketIncidentPriorityMedium;
                generalSettingsUi.ConnectWiseTicketIncidentPriorityHigh = adminSettings.TicketIncidentPriorityHigh;
                generalSettingsUi.ConnectWiseTicketIncidentPriorityEmergency = adminSettings.TicketIncidentPriorityEmergency;
            }

            // For recommendations only board, type, subtype and budget hours are copied; there is
            // no auto-close field in this group.
            if (!generalSettingsUi.ConnectWiseTicketRecommendationOverrideGlobalPolicy)
            {
                generalSettingsUi.ConnectWiseTicketRecommendationBoardName = adminSettings.TicketRecommendationBoardName;
                generalSettingsUi.ConnectWiseTicketRecommendationTypeName = adminSettings.TicketRecommendationTypeName;
                generalSettingsUi.ConnectWiseTicketRecommendationSubTypeName = adminSettings.TicketRecommendationSubTypeName;
                generalSettingsUi.ConnectWiseTicketRecommendationBudgetHours = adminSettings.TicketRecommendationBudgetHours;
            }

            // The contact group only copies the inactive-contact ticket status and the portal
            // security level.
            if (!generalSettingsUi.ConnectWiseContactOverrideGlobalPolicy)
            {
                generalSettingsUi.ConnectWiseInactiveContactTicketStatusName = adminSettings.InactiveContactTicketStatusName;
                generalSettingsUi.ConnectWiseContactPortalSecurityLevelName = adminSettings.ContactPortalSecurityLevelName;
            }

            if (!generalSettingsUi.ConnectWiseTicketRiskDetectionOverrideGlobalPolicy)
            {
                generalSettingsUi.ConnectWiseTicketRiskDetectionBoardName = adminSettings.TicketRiskDetectionBoardName;
                generalSettingsUi.ConnectWiseTicketRiskDetectionTypeName = adminSettings.TicketRiskDetectionTypeName;
                generalSettingsUi.ConnectWiseTicketRiskDetectionSubTypeName = adminSettings.TicketRiskDetectionSubTypeName;
                generalSettingsUi.ConnectWiseTicketRiskDetectionBudgetHours = adminSettings.TicketRiskDetectionBudgetHours;
                // The admin value named AutoCloseStatusName is copied into the model field named
                // CloseStateName.
                generalSettingsUi.ConnectWiseTicketRiskDetectionCloseStateName = adminSettings.TicketRiskDetectionAutoCloseStatusName;
                generalSettingsUi.ConnectWiseTicketRiskDetectionAutoCloseEnabled = adminSettings.TicketRiskDetectionAutoCloseEnabled;
            }

            if (!generalSettingsUi.ConnectWiseTicketExpiringAppleCertificateOverrideGlobalPolicy)
            {
                generalSettingsUi.ConnectWiseTicketExpiringAppleCertificateBoardName = adminSettings.TicketExpiringAppleCertificateBoardName;
                generalSettingsUi.ConnectWiseTicketExpiringAppleCertificateTypeName = adminSettings.TicketExpiringAppleCertificateTypeName;
                generalSettingsUi.ConnectWiseTicketExpiringAppleCertificateSubTypeName = adminSettings.TicketExpiringAppleCertificateSubTypeName;
                generalSettingsUi.ConnectWiseTicketExpiringAppleCertificateBudgetHours = adminSettings.TicketExpiringAppleCertificateBudgetHours;
                generalSettingsUi.ConnectWiseTicketExpiringAppleCertificateAutoCloseEnabled = adminSettings.TicketExpiringAppleCertificateAutoCloseEnabled;
                generalSettingsUi.ConnectWiseTicketExpiringAppleCertificateAutoCloseStatusName = adminSettings.TicketExpiringAppleCertificateAutoCloseStatusName;
            }

            // One flag governs both the baseline policy fields and the Intune MDM user scope
            // board, type and subtype fields.
            if (!generalSettingsUi.ConnectWiseTicketSecurityComplianceBaselinePolicyOverrideGlobalPolicy)
            {
                generalSettingsUi.ConnectWiseTicketSecurityComplianceBaselinePolicyBoardName = adminSettings.TicketSecurityComplianceBaselinePolicyBoardName;
                generalSettingsUi.ConnectWiseTicketSecurityComplianceBaselinePolicyTypeName = adminSettings.TicketSecurityComplianceBaselinePolicyTypeName;
                generalSettingsUi.ConnectWiseTicketSecurityComplianceBaselinePolicySubTypeName = adminSettings.TicketSecurityComplianceBaselinePolicySubTypeName;
                generalSettingsUi.ConnectWiseTicketSecurityComplianceBaselinePolicyBudgetHours = adminSettings.TicketSecurityComplianceBaselinePolicyBudgetHours;
                generalSettingsUi.ConnectWiseTicketSecurityComplianceBaselinePolicyAutoCloseStatusName = adminSettings.TicketSecurityComplianceBaselinePolicyAutoCloseStatusName;
                generalSettingsUi.ConnectWiseTicketSecurityComplianceIntuneMdmUserScopeBoardName = adminSettings.TicketSecurityComplianceIntuneMdmUserScopeBoardName;
                generalSettingsUi.ConnectWiseTicketSecurityComplianceIntuneMdmUserScopeTypeName = adminSettings.TicketSecurityComplianceIntuneMdmUserScopeTypeName;
                generalSettingsUi.ConnectWiseTicketSecurityComplianceIntuneMdmUserScopeSubTypeName = adminSettings.TicketSecurityComplianceIntuneMdmUserScopeSubTypeName;
            }

            // Besides the usual ticket fields, this group also copies the look-back day count used
            // for alert data.
            if (!generalSettingsUi.ConnectWiseTicketEmailSecurityAlertOverrideGlobalPolicy)
            {
                generalSettingsUi.ConnectWiseTicketEmailSecurityAlertBoardName = adminSettings.TicketEmailSecurityAlertBoardName;
                generalSettingsUi.ConnectWiseTicketEmailSecurityAlertTypeName = adminSettings.TicketEmailSecurityAlertTypeName;
                generalSettingsUi.ConnectWiseTicketEmailSecurityAlertSubTypeName = adminSettings.TicketEmailSecurityAlertSubTypeName;
                generalSettingsUi.ConnectWiseTicketEmailSecurityAlertBudgetHours = adminSettings.TicketEmailSecurityAlertBudgetHours;
                generalSettingsUi.ConnectWiseTicketEmailSecurityAlertGetDataWithinLastXDays = adminSettings.TicketEmailSecurityAlertGetDataWithinLastXDays;
                generalSettingsUi.ConnectWiseTicketEmailSecurityAlertAutoCloseEnabled = adminSettings.TicketEmailSecurityAlertAutoCloseEnabled;
                generalSettingsUi.ConnectWiseTicketEmailSecurityAlertAutoCloseStatusName = adminSettings.TicketEmailSecurityAlertAutoCloseStatusName;
            }

            // This group copies a priority name instead of an auto-close setting.
            if (!generalSettingsUi.ConnectWiseTicketDomainRecordsDoesNotExistOverrideGlobalPolicy)
            {
                generalSettingsUi.ConnectWiseTicketDomainRecordsDoesNotExistBoardName = adminSettings.TicketDomainRecordsDoesNotExistBoardName;
                generalSettingsUi.ConnectWiseTicketDomainRecordsDoesNotExistTypeName = adminSettings.TicketDomainRecordsDoesNotExistTypeName;
                generalSettingsUi.ConnectWiseTicketDomainRecordsDoesNotExistSubTypeName = adminSettings.TicketDomainRecordsDoesNotExistSubTypeName;
                generalSettingsUi.ConnectWiseTicketDomainRecordsDoesNotExistBudgetHours = adminSettings.TicketDomainRecordsDoesNotExistBudgetHours;
                generalSettingsUi.ConnectWiseTicketDomainRecordsDoesNotExistPriorityName = adminSettings.TicketDomainRecordsDoesNotExistPriorityName;
            }
        }

        /// <summary>
        /// Fills the auto-approve flags and the required fields from the admin automation policy,
        /// each only when its own override flag is false.
        /// </summary>
        private async Task PopulateAutomationIntegrationSettings(OrganizationGeneralSettingsUi generalSettingsUi)
        {
            var adminSettings = await Proxies.Users.GetAdminUserAutomationIntegrationPolicyAsync();
            // With no admin policy, RequiredFields is replaced by a new empty object even if the
            // organization had its own, and the auto-approve flags are left untouched.
            if (adminSettings == null)
            {
                generalSettingsUi.RequiredFields = new CreateUserAutomationIntegrationRequiredFieldsUi();
                return;
            }

            // The admin policy is mapped to its UI shape first so its fields line up with the
            // model's.
            var adminSettingsUi = WebMapper.ToUserAutomationIntegrationPolicyUi(adminSettings);
            if (!generalSettingsUi.OverrideAutomationIntegrationAutoApproveSettings)
            {
                generalSettingsUi.AutoApproveCreateUser = adminSettingsUi.AutoApproveCreateUser;
                generalSettingsUi.AutoApproveUpdateUser = adminSettingsUi.AutoApproveUpdateUser;
                generalSettingsUi.AutoApproveDisableUser = adminSettingsUi.AutoApproveDisableUser;
                generalSettingsUi.DisableAutoCreateConnectWiseTicketOnUserRequestApproval = adminSettingsUi.DisableAutoCreateConnectWiseTicketOnUserRequestApproval;
            }

            if (!generalSettingsUi.OverrideCreateUserAutomationIntegrationRequiredFields)
            {
                // The admin RequiredFields object is assigned directly, not copied field by field.
                generalSettingsUi.RequiredFields = adminSettingsUi.RequiredFields;
            }
        }


        /// <summary>
        /// Saves the posted settings; the trimmed report name, the key timestamp and the storage
        /// clearing are all applied before the single backend update call.
        /// </summary>
        [HttpPost]
        public async Task UpdateOrganizationGeneralSettings(int orgItemId, OrganizationGeneralSettingsUi generalSettingsUi)
        {
            if (generalSettingsUi.OverrideOrganizationNameInReports != null)
            {
                // Every space is removed, not just leading and trailing ones: "Acme Corp" becomes
                // "AcmeCorp", and "   " becomes empty and is then stored as null.
                generalSettingsUi.OverrideOrganizationNameInReports = generalSettingsUi.OverrideOrganizationNameInReports.Replace(" ", string.Empty);
                if (string.IsNullOrEmpty(generalSettingsUi.OverrideOrganizationNameInReports))
                    generalSettingsUi.OverrideOrganizationNameInReports = null;
            }

            // The stored settings are read only to compare the Huntress organization key and to
            // carry the old timestamp forward; they may be null for a new organization.
            var currentGeneralSettings = await Proxies.Organizations.GetOrganizationGeneralSettingsExtendedAsync(orgItemId);

            var generalSettings = WebMapper.ToOrganizationGeneralSettings(generalSettingsUi);
            // An account-key change counts only when the client sent a non-blank key and did not
            // ask to keep the existing one.
            var huntressAccountKeyChanged = generalSettingsUi != null &&
                                           !generalSettingsUi.UseExistingHuntressAccountKey &&
                                           !string.IsNullOrWhiteSpace(generalSettingsUi.HuntressAccountKey);
            // Ordinal comparison is case-sensitive, so "ABC" to "abc" counts as a change; null
            // versus null counts as unchanged.
            var huntressOrganizationKeyChanged = !string.Equals(
                currentGeneralSettings?.HuntressOrganizationKey,
                generalSettings.HuntressOrganizationKey,
                StringComparison.Ordinal);

            // The timestamp moves to the current UTC time on either change and otherwise keeps the
            // stored value, or becomes null when nothing was stored.
            generalSettings.HuntressKeysUpdatedUtc = huntressAccountKeyChanged || huntressOrganizationKeyChanged
                ? DateTime.UtcNow
                : currentGeneralSettings?.HuntressKeysUpdatedUtc;

            // Runs after the change checks, so those checks see the posted values as they arrived.
            OrganizationGeneralSecrets.PrepareForSave(generalSettingsUi, generalSettings);

            // With storage turned off, the resource id and key are forced to empty and the
            // keep-existing flag to false, whatever the client sent.
            if (generalSettingsUi != null && !generalSettingsUi.EnableAzureStorageAccount)
            {
                generalSettings.AzureStorageAccountResourceId = string.Empty;
                generalSettings.AzureStorageAccountKey = string.Empty;
                generalSettings.UseExistingAzureStorageAccountKey = false;
            }

            // The backend result is checked, and an error result surfaces as an exception to the
            // caller.
            var result = await Proxies.Organizations.UpdateOrganizationGeneralSettingsAsync(orgItemId, generalSettings);
            ApiExceptionHelper.ThrowApiExceptionIfError(result);
        }

        /// <summary>
        /// Lists every organization returned by the recursive lookup except the current one, sorted
        /// by name; packageId is not used.
        /// </summary>
        [HttpPost]
        public async Task<DestinationOrgDropdownItem[]> GetMigrationOrganizations(
            int packageId, int currentOrgItemId)
        {
            // The first argument 1 is passed to the backend as it stands, with recursive: true.
            var items = await Proxies.Organizations.GetOrganizationsAsync(1, recursive: true);
            // Filtering happens before the projection, and sorting happens after it, on the
            // dropdown item's Name.
            return items
                .Where(o => o.Id != currentOrgItemId)
                .Select(o => new DestinationOrgDropdownItem
                {
                    OrgItemId = o.Id,
                    Name      = o.Name
                })
                .OrderBy(o => o.Name)
                .ToArray();
        }

        /// <summary>
        /// Passes straight through to the backend; whatever it returns, including null, goes back
        /// to the client unchanged.
        /// </summary>
        [HttpPost]
        public async Task<string> GetMigrationSourceOrganizationName(int currentOrgItemId)
        {
            var name = await Proxies.Organizations.GetMigrationSourceOrganizationNameAsync(
                currentOrgItemId);

            return name;
        }

        /// <summary>
        /// Sorts the tenant's storage account resources by name before mapping, so the dropdown
        /// order is alphabetical.
        /// </summary>
        [HttpPost]
        public async Task<AzureResourceDropdownItem[]> GetTenantAzureStorageAccountResources(int orgItemId)
        {
            var resources = await Proxies.MicrosoftOnline.GetTenantAzureStorageAccountResourcesAsync(orgItemId);

            var orderedResources = resources.OrderBy(r => r.Name).ToArray();

            return WebMapper.ToArray(orderedResources, WebMapper.ToAzureResourceDropdownItem);
        }

        /// <summary>
        /// Maps the schedules for the task and then fills each one's notification groups with its
        /// own backend call.
        /// </summary>
        [HttpPost]
        public async Task<ScheduleInfoUi[]> GetSchedulesByTaskId(string taskId, int packageId)
        {
            var tasks = WebMapper.ToArray(
                await Proxies.Scheduler.GetSchedulesByTaskAsync(packageId, taskId),
                WebMapper.ToScheduleInfoUi);

            // The group lookups are awaited one after another, so a task with N schedules makes N
            // extra round trips.
            foreach (var task in tasks)
                task.NotificationGroupIds = await Proxies.Scheduler.GetScheduleNotificationGroupsAsync(task.ScheduleId);

            return tasks;
        }

        /// <summary>
        /// Creates or updates the customer snapshot report schedule and returns its id; a
        /// scheduleId value selects the update path.
        /// </summary>
        [HttpPost]
        public async Task<int> SetCustomerSnapshotReportTask(int? scheduleId, string recipients, int packageId, string organizationId, int dayOfMonth, bool sendNow, int[] notificationGroupIds)
        {
            var task = GetTask(scheduleId, organizationId, recipients, packageId, dayOfMonth, sendNow, notificationGroupIds);

            if (scheduleId.HasValue)
            {
                // Updates go through ScheduleService, and the id the caller passed in is returned
                // as it stands.
                var scheduleService = new ScheduleService(Proxies);
                await scheduleService.UpdateScheduleWithNoRestrictions(task);
                return scheduleId.Value;
            }

            // New schedules go through the add call; its result is passed to the error check and,
            // if that does not throw, returned as the schedule id.
            var result = await Proxies.Scheduler.AddScheduleWithNoRestrictionsAsync(task);
            ApiExceptionHelper.ThrowApiExceptionIfError(result);

            return result;
        }

        /// <summary>
        /// Builds the snapshot schedule. sendNow turns it into a one-off run on today's UTC day;
        /// otherwise it is monthly on dayOfMonth. A missing scheduleId becomes 0.
        /// </summary>
        private static ScheduleInfo GetTask(int? scheduleId, string organizationId, string recipients, int packageId, int dayOfMonth, bool sendNow, int[] notificationGroupIds)
        {
            // FromTime and ToTime span 00:00:00 to 23:59:59 on one fixed date; StartTime and
            // NextRun are local time one minute before now, so they are already past when saved.
            // Interval is 2,592,000, the number of seconds in 30 days.
            var task = new ScheduleInfo
            {
                PackageId = packageId,
                ScheduleId = scheduleId ?? 0,
                TaskId = ScheduleTaskParamters.CustomerSnapshotReportTask.ScheduleTaskId,
                ScheduleName = $"{organizationId} Customer Snapshot Report",
                ScheduleType = sendNow ? ScheduleType.Once : ScheduleType.Monthly,
                FromTime = new DateTime(2000, 1, 1, 0, 0, 0),
                ToTime = new DateTime(2000, 1, 1, 23, 59, 59),
                Interval = 30 * 24 * 60 * 60,
                StartTime = DateTimeOffset.Now.AddMinutes(-1).DateTime,
                NextRun = DateTimeOffset.Now.AddMinutes(-1).DateTime,
                MaxExecutionTime = 3600,
                Priority = SchedulePriority.Normal,
                Enabled = true,
                MonthDay = sendNow ? DateTimeOffset.UtcNow.Day : dayOfMonth,
                WeekDays = ScheduleWeekDays.Monday,
                HistoriesNumber = 0,
                NotificationGroupIds = notificationGroupIds,
                Parameters = new[]
                {
                    new ScheduleTaskParameterInfo
                    {
                        // Every parameter repeats the schedule's TaskId; the day-of-month
                        // parameter is stored even when sendNow is true, using invariant digits,
                        // so 15 becomes "15".
                        TaskId = ScheduleTaskParamters.CustomerSnapshotReportTask.ScheduleTaskId,
                        DataType = ScheduleTaskParameterType.String,
                        ParameterId = ScheduleTaskParamters.CustomerSnapshotReportTask.OrganizationID,
                        ParameterValue =  organizationId,
                    },
                    new ScheduleTaskParameterInfo
                    {
                        TaskId = ScheduleTaskParamters.CustomerSnapshotReportTask.ScheduleTaskId,
                        DataType = ScheduleTaskParameterType.String,
                        ParameterId = ScheduleTaskParamters.CustomerSnapshotReportTask.Recipients,
                        ParameterValue = recipients
                    },
                    new ScheduleTaskParameterInfo
                    {
                        TaskId = ScheduleTaskParamters.CustomerSnapshotReportTask.ScheduleTaskId,
                        DataType = ScheduleTaskParameterType.Integer,
                        ParameterId = ScheduleTaskParamters.CustomerSnapshotReportTask.DayOfMonthParameter,
                        ParameterValue = dayOfMonth.ToString(CultureInfo.InvariantCulture),
                    }
                }
            };

            return task;
        }

        /// <summary>
        /// Handles the Azure apps report schedule. Disabled with no send-now means delete when an
        /// id is given, or do nothing when it is not. Otherwise it adds or updates a weekly
        /// schedule, or adds a separate one-off run.
        /// </summary>
        [HttpPost]
        public async Task SetAzureAppsReportSchedule(
            bool enabled, int? scheduleId, int packageId, int orgItemId,
            string emailToNotify, int[] notificationGroupIds, int? dayOfWeek, bool sendNow)
        {
            // This check must come before the next one; swapping them would return early without
            // ever deleting an existing schedule.
            if (!enabled && !sendNow && scheduleId.HasValue)
            {
                await Proxies.Scheduler.DeleteScheduleWithNoRestrictionsAsync(scheduleId.Value);
                return;
            }

            if (!enabled && !sendNow)
                return;

            const string taskId = "SCHEDULE_TASK_AZURE_APPS_EXPIRATION_MAINTENANCE";

            // A missing organization does not fail the call; the numeric item id, in invariant
            // digits, is used in the schedule name instead.
            var org = await Proxies.Organizations.GetOrganizationAsync(orgItemId);
            var orgName = org?.OrganizationId ?? orgItemId.ToString(CultureInfo.InvariantCulture);

            // The shift puts Monday at bit 0 and Sunday at bit 6: 1 gives 1 << 0 = 1, 0 gives (0 +
            // 6) % 7 = 6, so 1 << 6 = 64, and 6 gives 1 << 5 = 32. A value of 7 wraps and acts
            // like 0. No value means Monday.
            var scheduleWeekDays = dayOfWeek.HasValue
                ? (ScheduleWeekDays)(1 << (((dayOfWeek.Value + 6) % 7)))
                : ScheduleWeekDays.Monday;

            // sendNow forces ScheduleId to 0 and a timestamped local-time name, so the one-off run
            // is added as its own schedule and an existing weekly one is left unchanged. Interval
            // is 604,800, the number of seconds in a week.
            var task = new ScheduleInfo
            {
                PackageId = packageId,
                ScheduleId = sendNow ? 0 : scheduleId ?? 0,
                TaskId = taskId,
                ScheduleName = !sendNow ? orgName + " Azure Apps Report" : orgName + " Azure Apps Report - " + DateTime.Now.ToString("yyyy-MM-dd HH:mm"),
                ScheduleType = sendNow ? ScheduleType.Once : ScheduleType.Weekly,
                FromTime = new DateTime(2000, 1, 1, 0, 0, 0),
                ToTime = new DateTime(2000, 1, 1, 23, 59, 59),
                Interval = 7 * 24 * 60 * 60,
                StartTime = DateTimeOffset.Now.AddMinutes(-1).DateTime,
                NextRun = DateTimeOffset.Now.AddMinutes(-1).DateTime,
                MaxExecutionTime = 28800,
                Priority = SchedulePriority.Normal,
                Enabled = true,
                MonthDay = 1,
                WeekDays = scheduleWeekDays,
                HistoriesNumber = 0,
                NotificationGroupIds = notificationGroupIds,
                Parameters = new[]
                {
                    new ScheduleTaskParameterInfo
                    {
                        // The item id is passed as an integer parameter, and a null email becomes
                        // an empty string so the parameter value is never null.
                        TaskId = taskId,
                        DataType = ScheduleTaskParameterType.Integer,
                        ParameterId = "ORGANIZATION_ITEM_ID",
                        ParameterValue = orgItemId.ToString(CultureInfo.InvariantCulture),
                    },
                    new ScheduleTaskParameterInfo
                    {
                        TaskId = taskId,
                        DataType = ScheduleTaskParameterType.String,
                        ParameterId = "EMAIL_ADDRESS_TO_NOTIFY",
                        ParameterValue = emailToNotify ?? string.Empty,
                    }
                }
            };

            // Update is chosen only for a non-send-now call with an id; every other call adds a
            // new schedule, and both results go through the same error check.
            var result = !sendNow && scheduleId.HasValue
                ? await Proxies.Scheduler.UpdateScheduleWithNoRestrictionsAsync(task)
                : await Proxies.Scheduler.AddScheduleWithNoRestrictionsAsync(task);

            ApiExceptionHelper.ThrowApiExceptionIfError(result);
        }

        /// <summary>
        /// Saves the posted settings before asking the service for the authorization URL; if the
        /// save throws, no URL is produced.
        /// </summary>
        [HttpPost]
        public async Task<string> GetManageEngineSdpAuthorizationUrl(int userId, int packageId, int orgItemId, OrganizationGeneralSettingsUi settings)
        {
            await UpdateOrganizationGeneralSettings(orgItemId, settings);
            return await _manageEngingeSdpService.GetAuthorizationUrl(userId, packageId, orgItemId, HttpContext, GetPortalUrl(Request));
        }

        /// <summary>
        /// Completes the ManageEngine flow with the auth code stored in session under
        /// authSessionKey; an empty or missing code fails with an ApiException.
        /// </summary>
        [HttpPost]
        public async Task ManageEngineSdpAuthorizationProcessFinish(int orgItemId, string authSessionKey)
        {
            try
            {
                var authCode = HttpContext.Session.GetString(authSessionKey);
                if (string.IsNullOrWhiteSpace(authCode))
                    throw new ApiException("Auth code is empty");

                await _manageEngingeSdpService.AuthorizationProcessFinish(orgItemId, authCode, GetPortalUrl(Request));
            }
            finally
            {
                // The session entry is removed whether the exchange succeeds or throws, so each
                // session key can only be used once.
                HttpContext.Session.Remove(authSessionKey);
            }
        }

        /// <summary>
        /// Passes straight through to the service; the nullable result lets the client tell "no
        /// state" apart from a real value.
        /// </summary>
        [HttpPost]
        public async Task<ManageEngineSdpRefreshTokenState?> GetManageEngineSdpRefreshTokenState(int orgItemId)
        {
            return await _manageEngingeSdpService.GetRefreshTokenState(orgItemId);
        }

        /// <summary>
        /// Same order as the ManageEngine variant: save the settings first, then request the Google
        /// API authorization URL.
        /// </summary>
        [HttpPost]
        public async Task<string> GetGoogleApiAuthorizationUrl(int userId, int packageId, int orgItemId, OrganizationGeneralSettingsUi settings)
        {
            await UpdateOrganizationGeneralSettings(orgItemId, settings);
            return await _googleApiService.GetAuthorizationUrl(userId, packageId, orgItemId, HttpContext, GetPortalUrl(Request));
        }

        /// <summary>
        /// Reads the OAuth result from session as JSON, rejects it when missing, errored or lacking
        /// a code, then exchanges the code.
        /// </summary>
        [HttpPost]
        public async Task GoogleApiAuthorizationProcessFinish(int orgItemId, string authSessionKey)
        {
            try
            {
                var oauthJson = HttpContext.Session.GetString(authSessionKey);
                // A blank session value and a JSON null literal both end up null and raise the
                // missing-data exception; malformed JSON raises a JsonException from the
                // serializer instead.
                var oauthData = (string.IsNullOrWhiteSpace(oauthJson) ? null : JsonSerializer.Deserialize<GoogleApiOAuthData>(oauthJson))
                    ?? throw new ApiException("Google Api OAuthData doesn't exist");
                // An error from the provider is checked before the code, so an errored response
                // reports the provider's message rather than "Auth code is empty".
                if (!string.IsNullOrWhiteSpace(oauthData.Error))
                    throw new ApiException("Google Api returned an error: " + oauthData.Error);
                if (string.IsNullOrWhiteSpace(oauthData.AuthorizationCode))
                    throw new ApiException("Auth code is empty");

                await _googleApiService.AuthorizationProcessFinish(orgItemId, oauthData.AuthorizationCode, GetPortalUrl(Request));
            }
            finally
            {
                // The session entry is removed on every outcome, including a deserialization
                // failure.
                HttpContext.Session.Remove(authSessionKey);
            }
        }

        /// <summary>
        /// Passes straight through to the Google API service.
        /// </summary>
        [HttpPost]
        public async Task<GoogleApiRefreshTokenState?> GetGoogleApiRefreshTokenState(int orgItemId)
        {
            return await _googleApiService.GetRefreshTokenState(orgItemId);
        }

        /// <summary>
        /// Joins the request scheme and host, including a non-default port; any path base is left
        /// out, so a portal hosted under a sub-path gets redirect URIs without it.
        /// </summary>
        private static string GetPortalUrl(HttpRequest request)
        {
            return request.Scheme + "://" + request.Host;
        }
    }
}
