/*
 * Converts organization settings and related records between the web portal's UI DTOs and the
 * provider-side models, in both directions. Every mapper returns null for a null source. Otherwise
 * it builds a new target and assigns properties one by one. Two public wrappers first call a
 * private Core mapper and then set the fields that need extra logic: the shared-contacts location
 * choice and list, and the role-assignment start and end times converted to local time. The
 * required-fields mappers form a pair, one for each direction. The settings mapper calls the
 * UI-to-provider one for its nested RequiredFields, so a change to that pair also changes what
 * settings saves carry.
 */
using System.Collections.Generic;
using System.Linq;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.GeneralSettings;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraRolesPim;
using TalleRex.Providers.Base.HostedSolution.AutomationIntegration;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.EntraRolesPim;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;


namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {
        /// <summary>
        /// Maps the settings form DTO to the provider model. The Core mapper does the plain
        /// property copy. This method then sets the two shared-contacts location fields, which have
        /// no one-to-one counterpart on the UI side. It returns null for a null source, so callers
        /// must expect a null result.
        /// </summary>
        public static OrganizationGeneralSettings ToOrganizationGeneralSettings(OrganizationGeneralSettingsUi source)
        {
            // This check must come before the Core call. For a null source the Core mapper returns
            // null, and the property sets below would then throw on a null target.
            if (source == null)
                return null;
            // The Core mapper runs first, so the two assignments below are always the last word on
            // those fields. Anything added to Core for the same properties would be overwritten
            // here.
            var target = ToOrganizationGeneralSettingsCore(source);
            // Folds the UI's location-type choice into one flag. Only the All value yields true,
            // and every other value, including a specific-locations choice, yields false. The call
            // goes through the Safe helper, a member of WebMapper, like the line below.
            target.GoogleDomainSharedContactsSyncAllLocations = Safe(() => source.GoogleDomainSharedContactsSyncLocationsType == OrganizationGeneralSettingsLocationType.All);
            // A null selection becomes an empty list, so the target never carries null here. For
            // example, a null selection becomes [] and a selection of 3 and 7 becomes a new
            // List<int> [3, 7]. ToList builds a new list, so later changes to the source
            // collection don't reach the target.
            target.GoogleDomainSharedContactsSyncSelectedLocations = Safe(() => source.GoogleDomainSharedContactsSyncSelectedLocations == null ? new List<int>() : source.GoogleDomainSharedContactsSyncSelectedLocations.ToList());

            return target;
        }

        /// <summary>
        /// Plain field-by-field copy from the UI DTO to a new provider model. Property names match
        /// except where noted. The enum and integer fields are converted by explicit casts, and the
        /// nested required fields go through their own mapper. The shared-contacts location fields
        /// are not touched here; the public wrapper above sets them. A property that exists only on
        /// one side is skipped without warning, so a new setting must be added here by hand.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
        private static global::TalleRex.Providers.Base.HostedSolution.OrganizationGeneralSettings ToOrganizationGeneralSettingsCore(global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.GeneralSettings.OrganizationGeneralSettingsUi? source)
        {
            // Null in gives null out. This matches the NotNullIfNotNull contract declared on the
            // return value.
            if (source == null)
                return null;
            // A fresh target is created on every call, so the result never aliases an existing
            // provider object.
            var target = new global::TalleRex.Providers.Base.HostedSolution.OrganizationGeneralSettings();
            target.OrganizationServiceLevelId = source.OrganizationServiceLevelId;
            // This is the one property whose name differs between the two models: the UI's
            // OrganizationLogo is stored as OrganizationLogoUrl. Renaming either side breaks this
            // assignment at compile time rather than dropping the value silently.
            target.OrganizationLogoUrl = source.OrganizationLogo;
            target.OverrideOrganizationNameInReports = source.OverrideOrganizationNameInReports;
            target.EnableInactiveUsersNotifications = source.EnableInactiveUsersNotifications;
            target.AllowUserAlternativeEmails = source.AllowUserAlternativeEmails;
            target.EnableVerifiedId = source.EnableVerifiedId;
            target.EmailAddressesToNotify = source.EmailAddressesToNotify;
            target.EnableInactiveUsersEmail = source.EnableInactiveUsersEmail;
            target.NotifyMissingManagerEmail = source.NotifyMissingManagerEmail;
            target.NotifyInvalidFileNamesEmail = source.NotifyInvalidFileNamesEmail;
            target.OverrideNotifyDomainExpirationNotificationEmail = source.OverrideNotifyDomainExpirationNotificationEmail;
            target.PasswordChangesPendingEmail = source.PasswordChangesPendingEmail;
            // The enum is converted by its underlying number, not by name. If the two enums ever
            // number their members differently, the direction changes meaning without any error.
            // An out-of-range number is passed through unchecked.
            target.AdSyncDirection = (global::TalleRex.Providers.Base.HostedSolution.ADSyncDirection)(source.AdSyncDirection);
            target.MaxUsersArchivesAge = source.MaxUsersArchivesAge;
            target.SignInPageBackground = source.SignInPageBackground;
            target.BannerLogo = source.BannerLogo;
            target.UserNameHint = source.UserNameHint;
            target.SignInPageText = source.SignInPageText;
            target.SignInBackgroundColor = source.SignInBackgroundColor;
            target.SquareLogo = source.SquareLogo;
            target.SquareLogoDarkTheme = source.SquareLogoDarkTheme;
            target.ShowOption = source.ShowOption;
            target.RequireManager = source.RequireManager;
            target.NotifyMissingManager = source.NotifyMissingManager;
            target.OverrideNotifyDomainExpirationNotification = source.OverrideNotifyDomainExpirationNotification;
            target.NotifyInvalidFileNames = source.NotifyInvalidFileNames;
            target.EnablePasswordChangesPendingNotifications = source.EnablePasswordChangesPendingNotifications;
            target.DeviceProfileOverride = source.DeviceProfileOverride;
            // Like the sync direction above, the report frequency crosses between enum types by
            // numeric value. Both enums must keep the same numbering.
            target.EmailProtectionReportFrequency = (global::TalleRex.Providers.Base.EmailSecurity.EmailSecurityRecipientProtectionReportFrequencyEnum)(source.EmailProtectionReportFrequency);
            target.UltimateSyncEnabled = source.UltimateSyncEnabled;
            // The secret value and its UseExisting flag are both copied unchanged. This mapper
            // does not decide which one applies; whatever reads the target must check the flag.
            // The same pattern repeats for the other credential and key fields further down.
            target.UltimateApiKey = source.UltimateApiKey;
            target.UseExistingUltimateApiKey = source.UseExistingUltimateApiKey;
            // A null base URL stays null. Any other value is stored as its ToString form, so the
            // target holds text rather than the source's type.
            if (source.UltimateApiBaseUrl is not null)
                target.UltimateApiBaseUrl = source.UltimateApiBaseUrl.ToString();
            else
                target.UltimateApiBaseUrl = null;
            target.UltimateApiUserName = source.UltimateApiUserName;
            target.UltimateApiPassword = source.UltimateApiPassword;
            target.UseExistingUltimateApiPassword = source.UseExistingUltimateApiPassword;
            target.SyncAlternateEmailWithUltimate = source.SyncAlternateEmailWithUltimate;
            target.SyncWorkPhoneWithUltimate = source.SyncWorkPhoneWithUltimate;
            target.SyncMobilePhoneWithUltimate = source.SyncMobilePhoneWithUltimate;
            target.SyncHireDateWithUltimate = source.SyncHireDateWithUltimate;
            target.SyncBirthDateWithUltimate = source.SyncBirthDateWithUltimate;
            target.SyncManagerWithUltimate = source.SyncManagerWithUltimate;
            target.SyncDepartmentWithUltimate = source.SyncDepartmentWithUltimate;
            target.SyncJobTitleWithUltimate = source.SyncJobTitleWithUltimate;
            target.SyncLocationWithUltimate = source.SyncLocationWithUltimate;
            target.SyncEmployeeNumber = source.SyncEmployeeNumber;
            target.SyncEmployeeStatus = source.SyncEmployeeStatus;
            // An explicit int cast stores the numeric value of the selected custom field. The two
            // lines further down that set EmployeeStatusCustomField and LocationCodeCustomField
            // follow the same rule. The target keeps only that number, not a name.
            target.EmployeeNumberCustomField = (int)source.EmployeeNumberCustomField;
            target.EmployeeStatusCustomField = (int)source.EmployeeStatusCustomField;
            target.SyncLocationCode = source.SyncLocationCode;
            target.LocationCodeCustomField = (int)source.LocationCodeCustomField;
            target.EmailAddressForUltimateReport = source.EmailAddressForUltimateReport;
            target.CreateUkgTicketForLeaveUser = source.CreateUkgTicketForLeaveUser;
            target.CreateUkgTicketForTerminatedUser = source.CreateUkgTicketForTerminatedUser;
            target.AssignUkgTicketToHrManager = source.AssignUkgTicketToHrManager;
            target.AllowDisableUkgTerminatedUser = source.AllowDisableUkgTerminatedUser;
            target.AllowDisableUkgLeaveUser = source.AllowDisableUkgLeaveUser;
            target.NotifyAboutEmptyDistributionListsEnabled = source.NotifyAboutEmptyDistributionListsEnabled;
            target.NotifyAboutEmptyDistributionListsEmailAddressToNotify = source.NotifyAboutEmptyDistributionListsEmailAddressToNotify;
            target.NotifyAboutEmptyDistributionListsAtDayOfWeek = source.NotifyAboutEmptyDistributionListsAtDayOfWeek;
            target.SendEmptyDistributionListsNotificationToGroupManager = source.SendEmptyDistributionListsNotificationToGroupManager;
            target.SendEmptyDistributionListsNotificationToGroupManagerAtDayOfWeek = source.SendEmptyDistributionListsNotificationToGroupManagerAtDayOfWeek;
            target.GoogleDomainSharedContactsSyncEnabled = source.GoogleDomainSharedContactsSyncEnabled;
            target.GoogleDomainSharedContactsSyncClientId = source.GoogleDomainSharedContactsSyncClientId;
            target.GoogleDomainSharedContactsSyncClientSecret = source.GoogleDomainSharedContactsSyncClientSecret;
            target.UseExistingGoogleDomainSharedContactsSyncClientSecret = source.UseExistingGoogleDomainSharedContactsSyncClientSecret;
            target.GoogleDomainSharedContactsSyncClientRefreshToken = source.GoogleDomainSharedContactsSyncClientRefreshToken;
            target.UseExistingGoogleDomainSharedContactsSyncClientRefreshToken = source.UseExistingGoogleDomainSharedContactsSyncClientRefreshToken;
            target.GoogleDomainSharedContactsSyncClientDirectoryName = source.GoogleDomainSharedContactsSyncClientDirectoryName;
            target.GoogleDomainSharedContactsSyncEmailAddressToNotify = source.GoogleDomainSharedContactsSyncEmailAddressToNotify;
            target.GoogleDomainSharedContactsSyncDomains = source.GoogleDomainSharedContactsSyncDomains;
            target.AzureStorageAccountResourceId = source.AzureStorageAccountResourceId;
            target.AzureStorageAccountKey = source.AzureStorageAccountKey;
            target.UseExistingAzureStorageAccountKey = source.UseExistingAzureStorageAccountKey;
            target.HuntressAccountKey = source.HuntressAccountKey;
            target.UseExistingHuntressAccountKey = source.UseExistingHuntressAccountKey;
            target.HuntressOrganizationKey = source.HuntressOrganizationKey;
            target.NotifyOversizedMailboxes = source.NotifyOversizedMailboxes;
            target.NotifyOversizedMailboxesEmail = source.NotifyOversizedMailboxesEmail;
            target.IgnoreOversizedMailbox = source.IgnoreOversizedMailbox;
            target.MailboxAccountsMaintenanceInTestMode = source.MailboxAccountsMaintenanceInTestMode;
            target.ManageEngineSdpSyncEnabled = source.ManageEngineSdpSyncEnabled;
            target.ManageEngineSdpEmailAddressToNotify = source.ManageEngineSdpEmailAddressToNotify;
            target.ManageEngineSdpClientId = source.ManageEngineSdpClientId;
            target.ManageEngineSdpClientSecret = source.ManageEngineSdpClientSecret;
            target.UseExistingManageEngineSdpClientSecret = source.UseExistingManageEngineSdpClientSecret;
            target.ManageEngineSdpClientRefreshToken = source.ManageEngineSdpClientRefreshToken;
            target.UseExistingManageEngineSdpClientRefreshToken = source.UseExistingManageEngineSdpClientRefreshToken;
            target.ManageEngineSdpPortalUrlName = source.ManageEngineSdpPortalUrlName;
            target.ManageEngineSdpSyncTechnicianEmailId = source.ManageEngineSdpSyncTechnicianEmailId;
            target.ManageEngineSdpSyncConnectWiseCompanyId = source.ManageEngineSdpSyncConnectWiseCompanyId;
            target.ManageEngineSdpSyncConnectWiseBoardName = source.ManageEngineSdpSyncConnectWiseBoardName;
            target.ManageEngineSdpSyncCwUnassignedRequestAutoCloseStatusName = source.ManageEngineSdpSyncCwUnassignedRequestAutoCloseStatusName;
            target.ExcludeCheckingAzureExpiredApplications = source.ExcludeCheckingAzureExpiredApplications;
            target.SendAzureAppsReportToCustomer = source.SendAzureAppsReportToCustomer;
            target.AzureAppsReportEmailToNotify = source.AzureAppsReportEmailToNotify;
            // The list of notification group ids goes through the AsAutoMapper713 helper rather
            // than a direct assignment, unlike its neighbouring fields.
            target.AzureAppsReportNotificationGroupIds = AsAutoMapper713(source.AzureAppsReportNotificationGroupIds);
            target.AzureAppsReportDayOfWeek = source.AzureAppsReportDayOfWeek;
            target.AddManagerAsMember = source.AddManagerAsMember;
            target.DefaultDistributionListManagerAccountId = source.DefaultDistributionListManagerAccountId;
            target.DisableAutoCreationForOversizedMailbox = source.DisableAutoCreationForOversizedMailbox;
            target.DisableTicketAutoCreationForMissingO365Users = source.DisableTicketAutoCreationForMissingO365Users;
            target.DisableOpportunityAutoCreationForSharePointStorage = source.DisableOpportunityAutoCreationForSharePointStorage;
            target.DisableTicketAutoCreationForSharePointStorage = source.DisableTicketAutoCreationForSharePointStorage;
            target.ConnectWiseTicketIncidentOverrideGlobalPolicy = source.ConnectWiseTicketIncidentOverrideGlobalPolicy;
            target.ConnectWiseTicketIncidentBoardName = source.ConnectWiseTicketIncidentBoardName;
            target.ConnectWiseTicketIncidentTypeName = source.ConnectWiseTicketIncidentTypeName;
            target.ConnectWiseTicketIncidentSubTypeName = source.ConnectWiseTicketIncidentSubTypeName;
            target.ConnectWiseTicketIncidentBudgetHours = source.ConnectWiseTicketIncidentBudgetHours;
            target.ConnectWiseTicketIncidentAutoCloseEnabled = source.ConnectWiseTicketIncidentAutoCloseEnabled;
            target.ConnectWiseTicketIncidentPriorityOverrideGlobalPolicy = source.ConnectWiseTicketIncidentPriorityOverrideGlobalPolicy;
            target.ConnectWiseTicketIncidentPriorityInformational = source.ConnectWiseTicketIncidentPriorityInformational;
            target.ConnectWiseTicketIncidentPriorityLow = source.ConnectWiseTicketIncidentPriorityLow;
            target.ConnectWiseTicketIncidentPriorityMedium = source.ConnectWiseTicketIncidentPriorityMedium;
            target.ConnectWiseTicketIncidentPriorityHigh = source.ConnectWiseTicketIncidentPriorityHigh;
            target.ConnectWiseTicketIncidentPriorityEmergency = source.ConnectWiseTicketIncidentPriorityEmergency;
            target.ConnectWiseTicketRecommendationOverrideGlobalPolicy = source.ConnectWiseTicketRecommendationOverrideGlobalPolicy;
            target.ConnectWiseTicketRecommendationBoardName = source.ConnectWiseTicketRecommendationBoardName;
            target.ConnectWiseTicketRecommendationTypeName = source.ConnectWiseTicketRecommendationTypeName;
            target.ConnectWiseTicketRecommendationSubTypeName = source.ConnectWiseTicketRecommendationSubTypeName;
            target.ConnectWiseTicketRecommendationBudgetHours = source.ConnectWiseTicketRecommendationBudgetHours;
            target.ConnectWiseContactOverrideGlobalPolicy = source.ConnectWiseContactOverrideGlobalPolicy;
            target.ConnectWiseInactiveContactTicketStatusName = source.ConnectWiseInactiveContactTicketStatusName;
            target.ConnectWiseContactPortalSecurityLevelName = source.ConnectWiseContactPortalSecurityLevelName;
            target.ConnectWiseTicketRiskDetectionOverrideGlobalPolicy = source.ConnectWiseTicketRiskDetectionOverrideGlobalPolicy;
            target.ConnectWiseTicketRiskDetectionBoardName = source.ConnectWiseTicketRiskDetectionBoardName;
            target.ConnectWiseTicketRiskDetectionTypeName = source.ConnectWiseTicketRiskDetectionTypeName;
            target.ConnectWiseTicketRiskDetectionSubTypeName = source.ConnectWiseTicketRiskDetectionSubTypeName;
            target.ConnectWiseTicketRiskDetectionBudgetHours = source.ConnectWiseTicketRiskDetectionBudgetHours;
            target.ConnectWiseTicketRiskDetectionCloseStateName = source.ConnectWiseTicketRiskDetectionCloseStateName;
            target.ConnectWiseTicketRiskDetectionAutoCloseEnabled = source.ConnectWiseTicketRiskDetectionAutoCloseEnabled;
            target.ConnectWiseTicketExpiringAppleCertificateOverrideGlobalPolicy = source.ConnectWiseTicketExpiringAppleCertificateOverrideGlobalPolicy;
            target.ConnectWiseTicketExpiringAppleCertificateBoardName = source.ConnectWiseTicketExpiringAppleCertificateBoardName;
            target.ConnectWiseTicketExpiringAppleCertificateTypeName = source.ConnectWiseTicketExpiringAppleCertificateTypeName;
            target.ConnectWiseTicketExpiringAppleCertificateSubTypeName = source.ConnectWiseTicketExpiringAppleCertificateSubTypeName;
            target.ConnectWiseTicketExpiringAppleCertificateBudgetHours = source.ConnectWiseTicketExpiringAppleCertificateBudgetHours;
            target.ConnectWiseTicketExpiringAppleCertificateAutoCloseEnabled = source.ConnectWiseTicketExpiringAppleCertificateAutoCloseEnabled;
            target.ConnectWiseTicketExpiringAppleCertificateAutoCloseStatusName = source.ConnectWiseTicketExpiringAppleCertificateAutoCloseStatusName;
            target.ConnectWiseTicketSecurityComplianceBaselinePolicyOverrideGlobalPolicy = source.ConnectWiseTicketSecurityComplianceBaselinePolicyOverrideGlobalPolicy;
            target.ConnectWiseTicketSecurityComplianceBaselinePolicyBoardName = source.ConnectWiseTicketSecurityComplianceBaselinePolicyBoardName;
            target.ConnectWiseTicketSecurityComplianceBaselinePolicyTypeName = source.ConnectWiseTicketSecurityComplianceBaselinePolicyTypeName;
            target.ConnectWiseTicketSecurityComplianceBaselinePolicySubTypeName = source.ConnectWiseTicketSecurityComplianceBaselinePolicySubTypeName;
            target.ConnectWiseTicketSecurityComplianceBaselinePolicyBudgetHours = source.ConnectWiseTicketSecurityComplianceBaselinePolicyBudgetHours;
            target.ConnectWiseTicketSecurityComplianceBaselinePolicyAutoCloseStatusName = source.ConnectWiseTicketSecurityComplianceBaselinePolicyAutoCloseStatusName;
            target.ConnectWiseTicketSecurityComplianceIntuneMdmUserScopeBoardName = source.ConnectWiseTicketSecurityComplianceIntuneMdmUserScopeBoardName;
            target.ConnectWiseTicketSecurityComplianceIntuneMdmUserScopeTypeName = source.ConnectWiseTicketSecurityComplianceIntuneMdmUserScopeTypeName;
            target.ConnectWiseTicketSecurityComplianceIntuneMdmUserScopeSubTypeName = source.ConnectWiseTicketSecurityComplianceIntuneMdmUserScopeSubTypeName;
            target.ConnectWiseTicketEmailSecurityAlertOverrideGlobalPolicy = source.ConnectWiseTicketEmailSecurityAlertOverrideGlobalPolicy;
            target.ConnectWiseTicketEmailSecurityAlertBoardName = source.ConnectWiseTicketEmailSecurityAlertBoardName;
            target.ConnectWiseTicketEmailSecurityAlertTypeName = source.ConnectWiseTicketEmailSecurityAlertTypeName;
            target.ConnectWiseTicketEmailSecurityAlertSubTypeName = source.ConnectWiseTicketEmailSecurityAlertSubTypeName;
            target.ConnectWiseTicketEmailSecurityAlertBudgetHours = source.ConnectWiseTicketEmailSecurityAlertBudgetHours;
            target.ConnectWiseTicketEmailSecurityAlertGetDataWithinLastXDays = source.ConnectWiseTicketEmailSecurityAlertGetDataWithinLastXDays;
            target.ConnectWiseTicketEmailSecurityAlertAutoCloseEnabled = source.ConnectWiseTicketEmailSecurityAlertAutoCloseEnabled;
            target.ConnectWiseTicketEmailSecurityAlertAutoCloseStatusName = source.ConnectWiseTicketEmailSecurityAlertAutoCloseStatusName;
            target.ConnectWiseTicketDomainRecordsDoesNotExistOverrideGlobalPolicy = source.ConnectWiseTicketDomainRecordsDoesNotExistOverrideGlobalPolicy;
            target.ConnectWiseTicketDomainRecordsDoesNotExistBoardName = source.ConnectWiseTicketDomainRecordsDoesNotExistBoardName;
            target.ConnectWiseTicketDomainRecordsDoesNotExistTypeName = source.ConnectWiseTicketDomainRecordsDoesNotExistTypeName;
            target.ConnectWiseTicketDomainRecordsDoesNotExistSubTypeName = source.ConnectWiseTicketDomainRecordsDoesNotExistSubTypeName;
            target.ConnectWiseTicketDomainRecordsDoesNotExistBudgetHours = source.ConnectWiseTicketDomainRecordsDoesNotExistBudgetHours;
            target.ConnectWiseTicketDomainRecordsDoesNotExistPriorityName = source.ConnectWiseTicketDomainRecordsDoesNotExistPriorityName;
            // The override flag and the three auto-approve flags are copied on their own. No rule
            // here ties the flags' values to the override being set.
            target.OverrideAutomationIntegrationAutoApproveSettings = source.OverrideAutomationIntegrationAutoApproveSettings;
            target.AutoApproveCreateUser = source.AutoApproveCreateUser;
            target.AutoApproveUpdateUser = source.AutoApproveUpdateUser;
            target.AutoApproveDisableUser = source.AutoApproveDisableUser;
            target.DisableAutoCreateConnectWiseTicketOnUserRequestApproval = source.DisableAutoCreateConnectWiseTicketOnUserRequestApproval;
            target.OverrideCreateUserAutomationIntegrationRequiredFields = source.OverrideCreateUserAutomationIntegrationRequiredFields;
            // The nested required-fields object goes through the UI-to-provider mapper declared
            // further down, so a null stays null. That happens even when
            // OverrideCreateUserAutomationIntegrationRequiredFields is true, and readers of the
            // target must handle that combination.
            target.RequiredFields = ToCreateUserAutomationIntegrationRequiredFields(source.RequiredFields);
            target.OrgMigrationModeEnabled = source.OrgMigrationModeEnabled;
            target.OrgMigrationModeDestinationOrgItemId = source.OrgMigrationModeDestinationOrgItemId;
            target.OrgMigrationT2TExcludedAntiviruses = source.OrgMigrationT2TExcludedAntiviruses;
            // The target is returned with the shared-contacts location fields not yet set. Callers
            // outside this class should use the public wrapper rather than this Core method.
            return target;
        }

        /// <summary>
        /// Reduces an Azure resource to the two values a dropdown needs: Id as the option value and
        /// Name as its label. Every other property of the resource is dropped.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
        public static global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.GeneralSettings.AzureResourceDropdownItem? ToAzureResourceDropdownItem(global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM.AzureResource? source)
        {
            // A null resource maps to a null item. When mapping a list, callers must filter nulls
            // or tolerate null entries.
            if (source == null)
                return null;
            var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.GeneralSettings.AzureResourceDropdownItem();
            target.Id = source.Id;
            target.Name = source.Name;
            return target;
        }

        /// <summary>
        /// Provider-to-UI half of a mirrored pair. The mapper below converts the same fields back.
        /// Both copy the same properties in the same order, so a field added to one must be added
        /// to the other. Otherwise a load-and-save round trip through the form drops it.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
        public static global::TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.CreateUserAutomationIntegrationRequiredFieldsUi? ToCreateUserAutomationIntegrationRequiredFieldsUi(global::TalleRex.Providers.Base.HostedSolution.AutomationIntegration.CreateUserAutomationIntegrationRequiredFields? source)
        {
            // Null in gives null out, matching the NotNullIfNotNull contract on the return value.
            if (source == null)
                return null;
            // A new UI object is built each time, and every property is assigned under the same
            // name. The two types need matching property names and assignable types for these
            // lines to compile.
            var target = new global::TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.CreateUserAutomationIntegrationRequiredFieldsUi();
            target.JobTitle = source.JobTitle;
            target.Department = source.Department;
            target.FirstName = source.FirstName;
            target.LastName = source.LastName;
            target.Initials = source.Initials;
            target.AlternateEmail = source.AlternateEmail;
            target.ExternalEmail = source.ExternalEmail;
            // OfferIds, like Groups, Microsoft365Groups and RdsCollections below, is assigned
            // directly with no conversion step.
            target.OfferIds = source.OfferIds;
            target.AccountType = source.AccountType;
            target.DisclaimerId = source.DisclaimerId;
            target.EmailSignatureId = source.EmailSignatureId;
            target.ReplySignatureId = source.ReplySignatureId;
            target.DeviceProfileOverride = source.DeviceProfileOverride;
            target.Address = source.Address;
            target.City = source.City;
            target.State = source.State;
            target.Zip = source.Zip;
            target.Country = source.Country;
            target.BusinessPhone = source.BusinessPhone;
            target.Extension1 = source.Extension1;
            target.DirectPhone = source.DirectPhone;
            target.Extension2 = source.Extension2;
            target.MobilePhone = source.MobilePhone;
            target.FaxPhone = source.FaxPhone;
            target.Company = source.Company;
            target.Office = source.Office;
            target.ManagerAccountId = source.ManagerAccountId;
            target.BirthDate = source.BirthDate;
            target.HireDate = source.HireDate;
            target.HomePhone = source.HomePhone;
            target.Pager = source.Pager;
            target.WebPage = source.WebPage;
            target.Groups = source.Groups;
            target.Microsoft365Groups = source.Microsoft365Groups;
            target.RdsCollections = source.RdsCollections;
            target.ActivationDate = source.ActivationDate;
            return target;
        }

        /// <summary>
        /// UI-to-provider half of the mirrored pair. The settings Core mapper uses it for
        /// RequiredFields, so changes here also affect organization settings saves.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
        public static global::TalleRex.Providers.Base.HostedSolution.AutomationIntegration.CreateUserAutomationIntegrationRequiredFields? ToCreateUserAutomationIntegrationRequiredFields(global::TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.CreateUserAutomationIntegrationRequiredFieldsUi? source)
        {
            // A null source returns null, which leaves RequiredFields null on the settings target.
            if (source == null)
                return null;
            // Fields are copied under the same names as in the opposite direction above, with no
            // renames or casts.
            var target = new global::TalleRex.Providers.Base.HostedSolution.AutomationIntegration.CreateUserAutomationIntegrationRequiredFields();
            target.JobTitle = source.JobTitle;
            target.Department = source.Department;
            target.FirstName = source.FirstName;
            target.LastName = source.LastName;
            target.Initials = source.Initials;
            target.AlternateEmail = source.AlternateEmail;
            target.ExternalEmail = source.ExternalEmail;
            target.OfferIds = source.OfferIds;
            target.AccountType = source.AccountType;
            target.DisclaimerId = source.DisclaimerId;
            target.EmailSignatureId = source.EmailSignatureId;
            target.ReplySignatureId = source.ReplySignatureId;
            target.DeviceProfileOverride = source.DeviceProfileOverride;
            target.Address = source.Address;
            target.City = source.City;
            target.State = source.State;
            target.Zip = source.Zip;
            target.Country = source.Country;
            target.BusinessPhone = source.BusinessPhone;
            target.Extension1 = source.Extension1;
            target.DirectPhone = source.DirectPhone;
            target.Extension2 = source.Extension2;
            target.MobilePhone = source.MobilePhone;
            target.FaxPhone = source.FaxPhone;
            target.Company = source.Company;
            target.Office = source.Office;
            target.ManagerAccountId = source.ManagerAccountId;
            target.BirthDate = source.BirthDate;
            target.HireDate = source.HireDate;
            target.HomePhone = source.HomePhone;
            target.Pager = source.Pager;
            target.WebPage = source.WebPage;
            target.Groups = source.Groups;
            target.Microsoft365Groups = source.Microsoft365Groups;
            target.RdsCollections = source.RdsCollections;
            target.ActivationDate = source.ActivationDate;
            return target;
        }

        /// <summary>
        /// Copies the plain identity and role fields of a role assignment to its UI form, and
        /// converts the assignment type. The start and end times are left for the public wrapper,
        /// which converts them to local time.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
        private static global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraRolesPim.EntraRoleAssignmentUi? ToEntraRoleAssignmentUiCore(global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.EntraRolesPim.EntraRoleAssignment? source)
        {
            // Null in gives null out, so the wrapper's own null check keeps the target below from
            // being null.
            if (source == null)
                return null;
            var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraRolesPim.EntraRoleAssignmentUi();
            target.Id = source.Id;
            target.UserPrincipalId = source.UserPrincipalId;
            target.UserPrincipalName = source.UserPrincipalName;
            target.RoleDefinitionId = source.RoleDefinitionId;
            target.RoleDisplayName = source.RoleDisplayName;
            // The nullable assignment type is cast by numeric value into the UI enum. A null stays
            // null, and a number with no matching UI member passes through unchecked.
            target.AssignmentType = (global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraRolesPim.RoleAssignmentType?)(source.AssignmentType);
            target.ScheduleId = source.ScheduleId;
            return target;
        }

        /// <summary>
        /// Public entry for role assignments. It runs the Core copy, then fills the two time
        /// fields, which are DateTimeOffset values on the source, as local DateTime values. It
        /// returns null for a null source.
        /// </summary>
        public static EntraRoleAssignmentUi? ToEntraRoleAssignmentUi(EntraRoleAssignment? source)
        {
            // This check must come before the Core call. For a null source the Core mapper returns
            // null, and the two time assignments below would then throw.
            if (source == null)
                return null;
            var target = ToEntraRoleAssignmentUiCore(source);
            // LocalDateTime converts to the server's time zone and drops the offset. For example,
            // 12:00 at +00:00 becomes 14:00 on a host running at UTC+2, so the shown value depends
            // on where the server runs. A missing start time stays null through the
            // null-conditional access.
            target.StartDateTime = Safe(() => source.StartDateTime?.LocalDateTime);
            // The end time follows the same rule as the start time, so a missing end stays null
            // and the two times stay in the same local zone.
            target.EndDateTime = Safe(() => source.EndDateTime?.LocalDateTime);
            return target;
        }

        /// <summary>
        /// Maps a directory role to the UI shape with three fields: the template id, the display
        /// name and the description. Any other property of the role is not carried across.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
        public static global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraRolesPim.DirectoryRoleUi? ToEntraRolesPimDirectoryRoleUi(global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.DirectoryRole? source)
        {
            // A null role maps to a null item, as in the other mappers in this class.
            if (source == null)
                return null;
            var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraRolesPim.DirectoryRoleUi();
            // RoleTemplateId is copied as it stands.
            target.RoleTemplateId = source.RoleTemplateId;
            target.DisplayName = source.DisplayName;
            target.Description = source.Description;
            return target;
        }
    }
}
