/*
 * Exposes POST endpoints that read and change an organization's Azure security configuration:
 * stored security settings, modern authentication, security defaults, the preferred MFA policy,
 * diagnostic settings, Log Analytics workspaces, sensitivity labels and one-off compliance report
 * schedules. Most actions map UI objects through WebMapper, forward them to a service proxy from
 * the base controller, and map the reply back. Reading the stored settings fills unset nullable
 * values from the requesting user's saved compliance policy or from fixed defaults. The actions
 * that change modern authentication, security defaults, the MFA policy, diagnostic settings,
 * workspaces and labels first call ThrowIfAppPermissionsReadOnly. That call reads the
 * organization's O365 settings and throws when the app permissions are flagged read-only.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure.AzureSecurity;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.EnterpriseServer.Base.Azure;
using TalleRex.EnterpriseServer.Base.Azure.AzureSecurity;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.Users;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Localization;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SensitivityLabels;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Azure.AzureSecurity
{
    /// <summary>
    /// Requires an authenticated caller. The route template includes both the controller name and
    /// the action name, so each public action has its own POST URL.
    /// </summary>
    [Authorize]
    [ApiController]
    [Route("api/Organizations/Azure/AzureSecurity/[controller]/[action]")]
    public class AzureSecuritySettingsController : ControllerBaseExt, IAzureSecuritySettingsController
    {
        /// <summary>
        /// Resource key looked up through Localize when creating or updating a diagnostic setting
        /// returns result code -5105. If the key is missing from the resource files,
        /// IStringLocalizer falls back to returning the key text itself.
        /// </summary>
        private const string WarningMessageKeyConflictWorkspace =
            "Warning.ERROR_DIAGNOSTIC_SETTING_WORKSPACE_CONFLICT";

        /// <summary>
        /// Supplies per-user saved settings: the compliance policy that fills gaps in the stored
        /// organization settings, and the Azure security policy used to build workspace names.
        /// </summary>
        private readonly UserSettingsService _userSettingsService;
        private readonly IStringLocalizer<AzureSecuritySettingsController> Localize;

        public AzureSecuritySettingsController(IProxyProvider proxyProvider, AuthorizedUserProvider authorizedUser,
            UserSettingsService userSettingsService,
            IStringLocalizer<AzureSecuritySettingsController> localize) :
            base(proxyProvider, authorizedUser)
        {
            this._userSettingsService = userSettingsService;
            this.Localize = localize;
        }

        [HttpPost]
        public async Task<SecurityComplianceMfaMethodTypeUi[]> GetSecurityComplianceMfaMethodTypes()
        {
            // Converts the fixed list of MFA method types in AzureConstants into UI objects.
            // Task.FromResult only wraps this synchronous result so the action keeps its
            // asynchronous signature.
            SecurityComplianceMfaMethodTypeUi[] securityComplianceMfaMethodTypesUi =
                await Task.FromResult(AzureConstants.SecurityComplianceMfaMethodTypes.ToArray()
                    .ToArray<SecurityComplianceMfaMethodType, SecurityComplianceMfaMethodTypeUi>(
                        WebMapper.ToSecurityComplianceMfaMethodTypeUi));
            return securityComplianceMfaMethodTypesUi;
        }

        /// <summary>
        /// Builds the settings view for one organization in layers: a stored organization value
        /// wins, then the user's saved compliance policy, then hard-coded defaults. For example, if
        /// the stored BaselineSafeLinksEnabled is null and the user's policy holds true, the client
        /// sees true; if the stored value is false, it stays false.
        /// </summary>
        [HttpPost]
        public async Task<AzureSecuritySettingsUi> GetSecuritySettings(int userId, int orgItemId)
        {
            // restoring data from User settings
            SecurityCompliancePolicyUi securityCompliancePolicy =
                await this._userSettingsService.GetUserSettings<SecurityCompliancePolicyUi>(userId,
                    UserSettings.SECURITY_COMPLIANCE_POLICY);

            // A null result means the organization has no saved settings. The block below then
            // seeds a new object whose listed flags are enabled and whose report day comes from
            // the admin-level policy.
            OrganizationAzureSecuritySettings azureSecuritySettings =
                await Proxies.Organizations.GetOrganizationAzureSecuritySettingsAsync(orgItemId);

            // If not found any settings use default data
            if (azureSecuritySettings == null)
            {
                azureSecuritySettings = new OrganizationAzureSecuritySettings
                {
                    EmsSettingsAllLocations = true,
                    EmsSettingsSendReportToCustomerAtDayOfWeek = (DayOfWeek)await GetSecurityCompliancePolicySendReportToCustomerAtDayOfWeek(),
                    EmsSettingsDoNotSendMfaComplianceEmailToUsers = true,
                    EmsSettingsEnforceMfaWithConditionalAccessRuleAllLocations = true,
                    EmsSettingsBlockLegacyAuthenticationAllLocations = true,
                    IdentityProtectionLowRiskySignInRequireMfaAllUsers = true,
                    IdentityProtectionLowRiskyUserRequirePwChangeAllUsers = true,
                    IdentityProtectionMedHighRiskySignInBlockAllUsers = true,
                    IdentityProtectionMedHighRiskyUserBlockAllUsers = true
                };
            }

            // Each ?? keeps a stored value, including an explicit false, and falls back to the
            // user's policy only when the stored value is null. The merged value is assigned back
            // so the mapper below sees it.
            azureSecuritySettings.BaselineAutoRemediateEnabled = azureSecuritySettings.BaselineAutoRemediateEnabled ??
                                                                 securityCompliancePolicy.BaselineAutoRemediateEnabled;
            azureSecuritySettings.BaselineSafeLinksEnabled = azureSecuritySettings.BaselineSafeLinksEnabled ??
                                                             securityCompliancePolicy.BaselineSafeLinksEnabled;
            azureSecuritySettings.BaselineMfaEnforcedByConditionalAccess =
                azureSecuritySettings.BaselineMfaEnforcedByConditionalAccess ??
                securityCompliancePolicy.BaselineMfaEnforcedByConditionalAccess;
            azureSecuritySettings.BaselineDiagnosticSettingsEnabled =
                azureSecuritySettings.BaselineDiagnosticSettingsEnabled ??
                securityCompliancePolicy.BaselineDiagnosticSettingsEnabled;
            azureSecuritySettings.BaselineUsersCanRegisterApplications =
                azureSecuritySettings.BaselineUsersCanRegisterApplications ??
                securityCompliancePolicy.BaselineUsersCanRegisterApplications;
            azureSecuritySettings.BaselineRestrictAccessToAzureADPortal =
                azureSecuritySettings.BaselineRestrictAccessToAzureADPortal ??
                securityCompliancePolicy.BaselineRestrictAccessToAzureADPortal;
            azureSecuritySettings.BaselineRequireMfaAuthToJoinDevices =
                azureSecuritySettings.BaselineRequireMfaAuthToJoinDevices ??
                securityCompliancePolicy.BaselineRequireMfaAuthToJoinDevices;
            azureSecuritySettings.BaselineAzureAdLicense =
                azureSecuritySettings.BaselineAzureAdLicense ?? securityCompliancePolicy.BaselineAzureAdLicense;
            azureSecuritySettings.BaselineBlockLegacyAuthenticationEnabled =
                azureSecuritySettings.BaselineBlockLegacyAuthenticationEnabled ??
                securityCompliancePolicy.BaselineBlockLegacyAuthenticationEnabled;
            azureSecuritySettings.BaselineSpamFilteringEnabled =
                azureSecuritySettings.BaselineSpamFilteringEnabled ??
                securityCompliancePolicy.BaselineSpamFilteringEnabled;
            azureSecuritySettings.BaselineUnifiedAuditLogEnabled =
                azureSecuritySettings.BaselineUnifiedAuditLogEnabled ??
                securityCompliancePolicy.BaselineUnifiedAuditLogEnabled;
            azureSecuritySettings.BaselineUnifiedAuditLogMinimumDays =
                azureSecuritySettings.BaselineUnifiedAuditLogMinimumDays ??
                securityCompliancePolicy.BaselineUnifiedAuditLogMinimumDays;
            // The user policy holds the consent setting as a different enum type. MapEnum converts
            // it to the provider's AuthorizationPolicyUserConsent before it can fill the gap.
            azureSecuritySettings.BaselineUserConsentSettings = azureSecuritySettings.BaselineUserConsentSettings ??
                                                                WebMapper.MapEnum<Providers.Base.MicrosoftOnlineServices.AzureAD
                                                                    .AuthorizationPolicyUserConsent>(
                                                                    securityCompliancePolicy.BaselineUserConsentSettings);
            azureSecuritySettings.BaselineStandardProtectionEnabled =
                azureSecuritySettings.BaselineStandardProtectionEnabled ??
                securityCompliancePolicy.BaselineStandardProtectionEnabled;
            // The four identity-protection flags fall back to true rather than to the user policy.
            // This matches the values given to a brand-new settings object above.
            azureSecuritySettings.IdentityProtectionLowRiskySignInRequireMfaAllUsers =
                azureSecuritySettings.IdentityProtectionLowRiskySignInRequireMfaAllUsers ?? true;
            azureSecuritySettings.IdentityProtectionLowRiskyUserRequirePwChangeAllUsers =
                azureSecuritySettings.IdentityProtectionLowRiskyUserRequirePwChangeAllUsers ?? true;
            azureSecuritySettings.IdentityProtectionMedHighRiskySignInBlockAllUsers =
                azureSecuritySettings.IdentityProtectionMedHighRiskySignInBlockAllUsers ?? true;
            azureSecuritySettings.IdentityProtectionMedHighRiskyUserBlockAllUsers =
                azureSecuritySettings.IdentityProtectionMedHighRiskyUserBlockAllUsers ?? true;
            // These three Entra ID flags use ?. on the policy and end in a literal, so they get a
            // concrete value even without a saved policy. Enforcement for free users and for guest
            // users defaults to false; including free users in the conditional-access rule
            // defaults to true.
            azureSecuritySettings.EmsSettingsEnforceMfaForEntraIdFreeUsers =
                azureSecuritySettings.EmsSettingsEnforceMfaForEntraIdFreeUsers
                ?? securityCompliancePolicy?.EnforceMfaForEntraIdFreeUsers
                ?? false;
            azureSecuritySettings.EmsSettingsIncludeEntraIdFreeUsersInMfaConditionalAccess =
                azureSecuritySettings.EmsSettingsIncludeEntraIdFreeUsersInMfaConditionalAccess
                ?? securityCompliancePolicy?.IncludeEntraIdFreeUsersInMfaConditionalAccess
                ?? true;
            azureSecuritySettings.EmsSettingsEnforceMfaForEntraIdGuestUsers =
                azureSecuritySettings.EmsSettingsEnforceMfaForEntraIdGuestUsers
                ?? securityCompliancePolicy?.EnforceMfaForEntraIdGuestUsers
                ?? false;

            // Mapping happens only after the merge, so the UI object carries the resolved values,
            // not the raw stored ones.
            AzureSecuritySettingsUi result = WebMapper.ToAzureSecuritySettingsUi(azureSecuritySettings);

            // Lets the client disable controls that would write to the tenant. The write actions
            // enforce the same flag on the server.
            bool appPermissionsReadOnly = await IsAppPermissionsReadOnly(orgItemId);
            result.AppPermissionsReadOnly = appPermissionsReadOnly;

            // When a service level exists, its name and default sync settings are copied to the
            // result. When there is none, the override flag is set to true and the service-level
            // fields keep their defaults.
            OrganizationServiceLevel serviceLevel =
                await Proxies.Organizations.GetOrganizationServiceLevelByOrgIdAsync(orgItemId);
            if (serviceLevel != null)
            {
                result.ConnectWiseServiceLevelName = serviceLevel.Name;
                result.ConnectWiseServiceLevelDefaults = WebMapper.ToConnectWiseDefaultSyncSettingsUi(serviceLevel);
            }
            else
            {
                result.CwOverrideServiceLevel = true;
            }

            return result;
        }

        [HttpPost]
        public async Task<ConnectWiseDefaultSyncSettingsUi>
            ResetConnectWiseSettingsToServiceLevel(int orgItemId)
        {
            // Resets the organization's sync settings on the server and throws an API exception on
            // an error code. It then re-reads the service level so the client receives the
            // defaults now in force.
            int result = await Proxies.Organizations.ResetOrganizationConnectWiseSettingsToServiceLevelAsync(orgItemId);
            ApiExceptionHelper.ThrowApiExceptionIfError(result);

            OrganizationServiceLevel serviceLevel =
                await Proxies.Organizations.GetOrganizationServiceLevelByOrgIdAsync(orgItemId);
            return WebMapper.ToConnectWiseDefaultSyncSettingsUi(serviceLevel);
        }

        /// <summary>
        /// Reflects the app permissions recorded in the organization's O365 settings.
        /// Writing actions call <see cref="ThrowIfAppPermissionsReadOnly"/> up front.
        /// </summary>
        private async Task<bool> IsAppPermissionsReadOnly(int orgItemId)
        {
            Providers.Base.HostedSolution.OrganizationO365Settings o365Settings =
                await Proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId);
            // A missing settings record counts as writable: null settings or a null flag both
            // yield false.
            return o365Settings?.AppPermissionsReadOnly ?? false;
        }

        /// <summary>
        /// Guard called before proxy calls that change the tenant. Because it throws before
        /// anything is sent, a flagged tenant receives no part of the change.
        /// </summary>
        private async Task ThrowIfAppPermissionsReadOnly(int orgItemId)
        {
            bool appPermissionsReadOnly = await IsAppPermissionsReadOnly(orgItemId);
            if (appPermissionsReadOnly)
            {
                throw new InvalidOperationException(
                    $"The tenant application for organization {orgItemId} is read-only; this operation writes to the customer tenant and is not permitted.");
            }
        }

        [HttpPost]
        public async Task<int> UpdateSecuritySettings(int orgItemId, AzureSecuritySettingsUi securitySettingsUi)
        {
            // Maps the UI settings back to the stored form and returns the proxy's integer result
            // unchanged, so interpreting any error code is left to the client.
            OrganizationAzureSecuritySettings securitySettings =
                WebMapper.ToOrganizationAzureSecuritySettings(securitySettingsUi);
            int result = await Proxies.Organizations.UpdateOrganizationAzureSecuritySettingsAsync(orgItemId,
                securitySettings);

            return result;
        }

        [HttpPost]
        public async Task<bool> IsOrganizationModernAuthenticationEnabled(int orgItemId)
        {
            // Asks the Exchange Online proxy for the organization's current state instead of
            // reading the stored settings.
            bool result = await Proxies.ExchangeOnline.IsOrganizationModernAuthenticationEnabledAsync(orgItemId);
            return result;
        }

        [HttpPost]
        public async Task SetOrganizationModernAuthentication(int itemId, bool modernAuthenticationEnabled)
        {
            // The read-only check runs before the proxy call. Note that this action names its
            // organization parameter itemId, not orgItemId.
            await ThrowIfAppPermissionsReadOnly(itemId);
            await Proxies.ExchangeOnline.SetOrganizationModernAuthenticationAsync(itemId, modernAuthenticationEnabled);
        }

        [HttpPost]
        public async Task<int> GetSecurityCompliancePolicySendReportToCustomerAtDayOfWeek()
        {
            // Reads the admin-level compliance policy, not the caller's own settings, and parses
            // the report day stored there as text. A null value, or text that int.TryParse rejects
            // such as "Monday", falls back to the default constant; "3" returns 3.
            UserSettings settingsDictionary = await Proxies.Users.GetAdminSecurityCompliancePolicyAsync();
            string settingKeyPrefix = UserSettings.SECURITY_COMPLIANCE_POLICY_SEND_REPORT_TO_CUSTOMER_AT_DAY_OF_WEEK_KEY;
            string settingsValue = settingsDictionary[settingKeyPrefix];

            if (settingsValue != null && int.TryParse(settingsValue, out int settingValue))
            {
                return settingValue;
            }

            return UserSettings.SecurityCompliancePolicy_SendReportToCustomerAtDayOfWeek_DefaultValue;
        }

        [HttpPost]
        public async Task<DiagnosticSettingsUi[]> GetDiagnosticSettings(int orgItemId, string workspaceId)
        {
            // Fetches diagnostic settings for the organization and workspace. A null or empty
            // result becomes an empty array, so the client never receives null.
            Providers.Base.MicrosoftOnlineServices.AzureAD.DiagnosticSettingsModel[] diagnosticSettingsModel =
                await Proxies.MicrosoftOnline.GetDiagnosticSettingsAsync(orgItemId, workspaceId);

            if (diagnosticSettingsModel == null || !diagnosticSettingsModel.Any())
            {
                return Array.Empty<DiagnosticSettingsUi>();
            }

            List<DiagnosticSettingsUi> diagnosticSettingsUis = new();
            foreach (Providers.Base.MicrosoftOnlineServices.AzureAD.DiagnosticSettingsModel diagnosticSettings in
                     diagnosticSettingsModel)
            {
                DiagnosticSettingsUi diagnosticSettingsUi = WebMapper.ToDiagnosticSettingsUi(diagnosticSettings);
                // MeetRequirements is computed here from the provider model rather than by the
                // mapper, so each row tells the client whether that setting satisfies the helper's
                // rules.
                diagnosticSettingsUi.MeetRequirements = DiagnosticSettingsHelper.IsMeetRequirements(diagnosticSettings);
                diagnosticSettingsUis.Add(diagnosticSettingsUi);
            }

            return diagnosticSettingsUis.ToArray();
        }

        [HttpPost]
        public async Task<DiagnosticSettingsCreateUpdateResult>
            CreateDiagnosticSetting(DiagnosticSettingsCreateUpdateUi diagnosticSettingsUi)
        {
            // The guard runs before mapping, so a read-only tenant fails before any data is
            // prepared or sent.
            await ThrowIfAppPermissionsReadOnly(diagnosticSettingsUi.ItemId);

            CreateOrUpdateOfDiagnosticSettingsDataModel createOrUpdateOfDiagnosticSettingsData =
                WebMapper.ToCreateOrUpdateOfDiagnosticSettingsDataModel(diagnosticSettingsUi);
            int result = await Proxies.MicrosoftOnline.CreateDiagnosticSettingAsync(
                createOrUpdateOfDiagnosticSettingsData);

            // Result code -5105 is the only error returned as a soft failure carrying the
            // localized warning. Any other error code becomes an API exception, and a non-error
            // result reports success.
            if (ApiExceptionHelper.IsError(result))
            {
                if (result == -5105)
                {
                    return new DiagnosticSettingsCreateUpdateResult { IsSuccess = false, WarningMessage = Localize[WarningMessageKeyConflictWorkspace] };
                }

                throw ApiExceptionHelper.CreateApiException(result);
            }

            return new DiagnosticSettingsCreateUpdateResult { IsSuccess = true };
        }

        [HttpPost]
        public async Task<DiagnosticSettingsCreateUpdateResult>
            UpdateDiagnosticSetting(DiagnosticSettingsCreateUpdateUi diagnosticSettingsUi)
        {
            // Uses the same guard and result-code handling as CreateDiagnosticSetting, so a change
            // to one should be mirrored in the other.
            await ThrowIfAppPermissionsReadOnly(diagnosticSettingsUi.ItemId);

            CreateOrUpdateOfDiagnosticSettingsDataModel createOrUpdateOfDiagnosticSettingsData =
                WebMapper.ToCreateOrUpdateOfDiagnosticSettingsDataModel(diagnosticSettingsUi);
            int result = await Proxies.MicrosoftOnline.UpdateDiagnosticSettingAsync(createOrUpdateOfDiagnosticSettingsData);

            if (ApiExceptionHelper.IsError(result))
            {
                if (result == -5105)
                {
                    return new DiagnosticSettingsCreateUpdateResult { IsSuccess = false, WarningMessage = Localize[WarningMessageKeyConflictWorkspace] };
                }

                throw ApiExceptionHelper.CreateApiException(result);
            }

            return new DiagnosticSettingsCreateUpdateResult { IsSuccess = true };
        }

        [HttpPost]
        public async Task<bool> IsSecurityDefaultsEnabled(int orgItemId)
        {
            bool isSecurityDefaultsEnabled =
                await Proxies.MicrosoftOnline.SecurityDefaultsEnabledAsync(orgItemId);
            return isSecurityDefaultsEnabled;
        }

        [HttpPost]
        public async Task UpdateSecurityDefaultsEnabled(int orgItemId, bool isEnabled)
        {
            // Guard first; only then does the proxy switch security defaults on or off for the
            // tenant.
            await ThrowIfAppPermissionsReadOnly(orgItemId);
            await Proxies.MicrosoftOnline.UpdateSecurityDefaultsEnabledAsync(orgItemId, isEnabled);
        }

        [HttpPost]
        public async Task<SystemPreferredMfaPolicyUi> GetSystemPreferredMfaPolicy(int orgItemId)
        {
            Providers.Base.MicrosoftOnlineServices.AzureAD.SystemPreferredMfaPolicy policy =
                await Proxies.MicrosoftOnline.GetSystemPreferredMfaPolicyAsync(orgItemId);
            // A null policy becomes an empty UI object with default property values, so the client
            // can render the form without handling null.
            if (policy == null)
            {
                return new SystemPreferredMfaPolicyUi();
            }

            return WebMapper.ToSystemPreferredMfaPolicyUi(policy);
        }

        [HttpPost]
        public async Task UpdateSystemPreferredMfaPolicy(int orgItemId, SystemPreferredMfaPolicyUi policyUi)
        {
            // The guard runs before mapping, so a read-only tenant gets the read-only error
            // whatever the submitted policy contains.
            await ThrowIfAppPermissionsReadOnly(orgItemId);

            Providers.Base.MicrosoftOnlineServices.AzureAD.SystemPreferredMfaPolicy policy =
                WebMapper.ToSystemPreferredMfaPolicy(policyUi);
            await Proxies.MicrosoftOnline.UpdateSystemPreferredMfaPolicyAsync(orgItemId, policy);
        }

        [HttpPost]
        public async Task SendSecurityComplianceReport(int orgItemId, SecurityComplianceReportModalUi reportModalUi)
        {
            // Registers a one-time scheduled task for the scheduler to run shortly afterward,
            // rather than sending the report directly. Validation in
            // CreateSecurityComplianceSchedule throws before anything is scheduled.
            ScheduleInfo securityComplianceSchedule = CreateSecurityComplianceSchedule(orgItemId, reportModalUi);
            await Proxies.Scheduler.AddScheduleWithNoRestrictionsAsync(securityComplianceSchedule);
        }

        [HttpPost]
        public async Task<string> GetExpectedWorkspaceName(int orgItemId, int userId)
        {
            Providers.Base.HostedSolution.Organization organization =
                await Proxies.Organizations.GetOrganizationAsync(orgItemId);

            AzureSecurityPolicyUi azurePolicy =
                await this._userSettingsService.GetUserSettings<AzureSecurityPolicyUi>(userId,
                    UserSettings.AZURE_SECURITY_POLICY);

            // Uses the same inputs and sanitizing as GenerateWorkspace, so the client can show the
            // name in advance. The two must stay in step, because GenerateWorkspace finds the
            // created workspace by this name. For example, organization id "Org 7" with suffix
            // "_logs" becomes "Org-7-logs".
            return SanitizeAzureName(organization.OrganizationId + azurePolicy.WorkspaceNameSuffix);
        }

        [HttpPost]
        public async Task<GenerateWorkspaceResultUi> GenerateWorkspace(int orgItemId, int userId)
        {
            await ThrowIfAppPermissionsReadOnly(orgItemId);

            Providers.Base.HostedSolution.Organization organization =
                await Proxies.Organizations.GetOrganizationAsync(orgItemId);

            AzureSecurityPolicyUi azurePolicy =
                await this._userSettingsService.GetUserSettings<AzureSecurityPolicyUi>(userId,
                    UserSettings.AZURE_SECURITY_POLICY);

            // Same derivation as GetExpectedWorkspaceName. The sanitized name is passed as both of
            // the first two string arguments of the create-or-update call below.
            string workspaceName = SanitizeAzureName(organization.OrganizationId + azurePolicy.WorkspaceNameSuffix);

            // Creates the workspace or updates an existing one.
            Providers.Base.ResultObjects.ResultObject result =
                await Proxies.MicrosoftOnline.CreateOrUpdateAzureOMSWorkspaceAsync(
                    orgItemId,
                    workspaceName,
                    workspaceName,
                    azurePolicy.WorkspaceRegion,
                    azurePolicy.WorkspaceRetentionDays,
                    Array.Empty<string>(),
                    SkuNameEnum.Pergb2018);

            // A failed create or update throws with the result object's details. On success, the
            // organization's workspaces are listed again to find the new workspace's customer id.
            if (!result.IsSuccess)
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }

            AzureOMSWorkspace[] workspaces =
                await Proxies.MicrosoftOnline.GetAzureWorkspacesSimplifyAsync(orgItemId);
            // Matches by name, ignoring case. If the list is null or no workspace matches, the
            // result still reports success, with a null WorkspaceCustomerId.
            AzureOMSWorkspace created = workspaces?.FirstOrDefault(
                w => string.Equals(w.Name, workspaceName, StringComparison.OrdinalIgnoreCase));

            return new GenerateWorkspaceResultUi
            {
                IsSuccess = true,
                WorkspaceCustomerId = created?.CustomerId
            };
        }

        /// <summary>
        /// Each disallowed character becomes its own hyphen, and only the outer hyphens are
        /// trimmed, so inner runs remain. For example, "a..b" becomes "a--b" and "_x_" becomes "x".
        /// </summary>
        private static string SanitizeAzureName(string name) =>
            // Azure resource names: alphanumerics and hyphens only, hyphen not at the edges.
            Regex.Replace(name, "[^a-zA-Z0-9\\-]", "-").Trim('-');

        private static ScheduleInfo CreateSecurityComplianceSchedule(int orgItemId, SecurityComplianceReportModalUi reportModalUi)
        {
            // Requires at least one recipient: either a non-blank email address or a notification
            // group. A blank email with groups passes; a blank email with no groups throws.
            if (string.IsNullOrWhiteSpace(reportModalUi.EmailAddressToNotify) && !reportModalUi.NotificationGroupIds.Any())
            {
                throw new ArgumentException("Email address to notify cannot be null or empty.", nameof(reportModalUi.EmailAddressToNotify));
            }

            // All parameters share the schedule's task id. Values are written with the invariant
            // culture, so booleans read "True" or "False" and numbers have no group separators
            // whatever the server locale. BASELINE_POLICY_SYNC_ENABLED is always false and
            // REMOVE_SCHEDULE_AFTER_EXECUTION is always true for this one-off report. StartTime is
            // one minute after the request in server local time.
            return new ScheduleInfo()
            {
                Parameters = new ScheduleTaskParameterInfo[]
                {
                    new ScheduleTaskParameterInfo() { TaskId = "SCHEDULE_TASK_USERS_MFA_REPORT", DataType = ScheduleTaskParameterType.Text, ParameterId = "EMAIL_ADDRESS_TO_NOTIFY", ParameterValue = reportModalUi.EmailAddressToNotify },
                    new ScheduleTaskParameterInfo() { TaskId = "SCHEDULE_TASK_USERS_MFA_REPORT", DataType = ScheduleTaskParameterType.Boolean, ParameterId = "INCLUDE_MFA_REPORT", ParameterValue = reportModalUi.IncludeMfaReport.ToString(CultureInfo.InvariantCulture) },
                    new ScheduleTaskParameterInfo() { TaskId = "SCHEDULE_TASK_USERS_MFA_REPORT", DataType = ScheduleTaskParameterType.Boolean, ParameterId = "INCLUDE_INTUNE_NOT_JOINED_REPORT", ParameterValue = reportModalUi.IncludeIntuneNotJoinedReport.ToString(CultureInfo.InvariantCulture) },
                    new ScheduleTaskParameterInfo() { TaskId = "SCHEDULE_TASK_USERS_MFA_REPORT", DataType = ScheduleTaskParameterType.Boolean, ParameterId = "INCLUDE_INTUNE_NOT_COMPLAINT_REPORT", ParameterValue = reportModalUi.IncludeIntuneNotCompliantReport.ToString(CultureInfo.InvariantCulture) },
                    new ScheduleTaskParameterInfo() { TaskId = "SCHEDULE_TASK_USERS_MFA_REPORT", DataType = ScheduleTaskParameterType.Boolean, ParameterId = "INCLUDE_NOT_JOINED_OF_AZURE_AD_REPORT", ParameterValue = reportModalUi.IncludeNotJoinedOfAzureAdReport.ToString(CultureInfo.InvariantCulture) },
                    new ScheduleTaskParameterInfo() { TaskId = "SCHEDULE_TASK_USERS_MFA_REPORT", DataType = ScheduleTaskParameterType.Boolean, ParameterId = "INCLUDE_EMS_COMPLIANCE_REPORT", ParameterValue = reportModalUi.IncludeEmsComplianceReport.ToString(CultureInfo.InvariantCulture) },
                    new ScheduleTaskParameterInfo() { TaskId = "SCHEDULE_TASK_USERS_MFA_REPORT", DataType = ScheduleTaskParameterType.Boolean, ParameterId = "INCLUDE_RISKY_USERS_REPORT", ParameterValue = reportModalUi.IncludeRiskyUsersReport.ToString(CultureInfo.InvariantCulture) },
                    new ScheduleTaskParameterInfo() { TaskId = "SCHEDULE_TASK_USERS_MFA_REPORT", DataType = ScheduleTaskParameterType.Number, ParameterId = "GET_RISKY_DATA_START_WITHIN_LAST_X_DAYS", ParameterValue = reportModalUi.GetRiskyDataStartWithinLastXDays.ToString(CultureInfo.InvariantCulture) },
                    new ScheduleTaskParameterInfo() { TaskId = "SCHEDULE_TASK_USERS_MFA_REPORT", DataType = ScheduleTaskParameterType.Boolean, ParameterId = "INCLUDE_SECURITY_RECOMMENDATIONS_REPORT", ParameterValue = reportModalUi.IncludeSecurityRecommendationsReport.ToString(CultureInfo.InvariantCulture) },
                    new ScheduleTaskParameterInfo() { TaskId = "SCHEDULE_TASK_USERS_MFA_REPORT", DataType = ScheduleTaskParameterType.Boolean, ParameterId = "INCLUDE_INCIDENTS_REPORT", ParameterValue = reportModalUi.IncludeIncidentsReport.ToString(CultureInfo.InvariantCulture) },
                    new ScheduleTaskParameterInfo() { TaskId = "SCHEDULE_TASK_USERS_MFA_REPORT", DataType = ScheduleTaskParameterType.Boolean, ParameterId = "INCLUDE_AI_SECURITY_ANALYSIS", ParameterValue = reportModalUi.IncludeAiSecurityPostureAnalysis.ToString(CultureInfo.InvariantCulture) },
                    new ScheduleTaskParameterInfo() { TaskId = "SCHEDULE_TASK_USERS_MFA_REPORT", DataType = ScheduleTaskParameterType.Boolean, ParameterId = "INCLUDE_MFA_REPORT_ALL_USERS", ParameterValue = reportModalUi.IncludeMfaReportAllUsers.ToString(CultureInfo.InvariantCulture) },
                    new ScheduleTaskParameterInfo() { TaskId = "SCHEDULE_TASK_USERS_MFA_REPORT", DataType = ScheduleTaskParameterType.Boolean, ParameterId = "BASELINE_POLICY_SYNC_ENABLED", ParameterValue = false.ToString(CultureInfo.InvariantCulture) },
                    new ScheduleTaskParameterInfo() { TaskId = "SCHEDULE_TASK_USERS_MFA_REPORT", DataType = ScheduleTaskParameterType.Number, ParameterId = "ORGANIZATION_ID", ParameterValue = orgItemId.ToString(CultureInfo.InvariantCulture) },
                    new ScheduleTaskParameterInfo() { TaskId = "SCHEDULE_TASK_USERS_MFA_REPORT", DataType = ScheduleTaskParameterType.Boolean, ParameterId = "REMOVE_SCHEDULE_AFTER_EXECUTION", ParameterValue = true.ToString(CultureInfo.InvariantCulture) },
                },
                PackageId = 1,
                TaskId = "SCHEDULE_TASK_USERS_MFA_REPORT",
                ScheduleName = $"Send Security Compliance Report. Org Id - {orgItemId}",
                ScheduleType = ScheduleType.OneTime,
                FromTime = new DateTime(2000, 1, 1, 0, 0, 0),
                ToTime = new DateTime(2000, 1, 1, 23, 59, 59),
                Interval = 3600,
                StartTime = DateTime.Now.AddMinutes(1),
                MaxExecutionTime = 86400,
                Priority = SchedulePriority.Highest,
                Enabled = true,
                MonthDay = 1,
                WeekDays = ScheduleWeekDays.Sunday,
                HistoriesNumber = 0,
                NotificationGroupIds = reportModalUi.NotificationGroupIds,
            };
        }

        #region DLP Sensitivity Labels

        [HttpPost]
        public async Task<TenantSensitivityLabelUi[]> GetTenantSensitivityLabels(int orgItemId)
        {
            // Maps every label returned by the proxy into its UI form.
            TenantSensitivityLabel[] tenantLabels = await Proxies.MicrosoftOnline.GetTenantSensitivityLabelsAsync(orgItemId);
            return tenantLabels.ToArray<TenantSensitivityLabel, TenantSensitivityLabelUi>(WebMapper.ToTenantSensitivityLabelUi);
        }

        [HttpPost]
        public async Task<SensitivityLabelComplianceStatusUi> CheckSensitivityLabelCompliance(int orgItemId, string[] expectedLabelNames)
        {
            // The proxy compares the tenant's labels with the expected names; the controller only
            // maps the returned status.
            SensitivityLabelComplianceStatus status = await Proxies.MicrosoftOnline.CheckSensitivityLabelComplianceAsync(orgItemId, expectedLabelNames);
            return WebMapper.ToSensitivityLabelComplianceStatusUi(status);
        }

        [HttpPost]
        public async Task<SensitivityLabelDeploymentResultUi> DeployDefaultSensitivityLabels(int orgItemId, SensitivityLabelDefinitionUi[] labels, string policyName)
        {
            // After the guard, the label definitions are mapped and deployed under the given
            // policy name. A failed deployment throws with the result's details; otherwise the
            // result is mapped for the client.
            await ThrowIfAppPermissionsReadOnly(orgItemId);

            SensitivityLabelDefinition[] labelDefinitions = labels.ToArray<SensitivityLabelDefinitionUi, SensitivityLabelDefinition>(WebMapper.ToSensitivityLabelDefinition);
            SensitivityLabelDeploymentResult result = await Proxies.MicrosoftOnline.DeployDefaultSensitivityLabelsAsync(orgItemId, labelDefinitions, policyName);

            if (!result.IsSuccess)
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }

            return WebMapper.ToSensitivityLabelDeploymentResultUi(result);
        }

        #endregion
    }
}
