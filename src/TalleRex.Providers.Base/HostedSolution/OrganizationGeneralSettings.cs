using TalleRex.Providers.Base.EmailSecurity;
using TalleRex.Providers.Base.HostedSolution.AutomationIntegration;

namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// The general settings of an organization: branding of the sign-in page, notifications and their
/// recipients, Active Directory sync direction, the UKG (Ultimate) HR sync, Google shared contacts
/// sync, Huntress, Azure storage and ManageEngine SDP credentials (with UseExisting* set, the
/// secret is sent as null and the stored one is kept), ConnectWise ticket policies, user automation approvals
/// and the tenant-to-tenant migration mode.
/// </summary>
public class OrganizationGeneralSettings
{
    public int? OrganizationServiceLevelId { get; set; }
    public string OrganizationLogoUrl { get; set; }
    public string OverrideOrganizationNameInReports { get; set; }
    public bool EnableInactiveUsersNotifications { get; set; }
    public bool AllowUserAlternativeEmails { get; set; }
    public bool EnableVerifiedId { get; set; }
    public string EmailAddressesToNotify { get; set; }
    public string EnableInactiveUsersEmail { get; set; }
    public string NotifyMissingManagerEmail { get; set; }
    public string NotifyInvalidFileNamesEmail { get; set; }
    public string OverrideNotifyDomainExpirationNotificationEmail { get; set; }
    public string PasswordChangesPendingEmail { get; set; }
    public ADSyncDirection AdSyncDirection { get; set; }
    public int MaxUsersArchivesAge { get; set; }
    public string SignInPageBackground { get; set; }
    public string BannerLogo { get; set; }
    public string UserNameHint { get; set; }
    public string SignInPageText { get; set; }
    public string SignInBackgroundColor { get; set; }
    public string SquareLogo { get; set; }
    public string SquareLogoDarkTheme { get; set; }
    public bool ShowOption { get; set; }
    public bool RequireManager { get; set; }
    public bool NotifyMissingManager { get; set; }
    public bool OverrideNotifyDomainExpirationNotification { get; set; }
    public bool NotifyInvalidFileNames { get; set; }
    public bool EnablePasswordChangesPendingNotifications { get; set; }
    public int? DeviceProfileOverride { get; set; }
    public EmailSecurityRecipientProtectionReportFrequencyEnum EmailProtectionReportFrequency { get; set; }
    public bool UltimateSyncEnabled { get; set; }
    public string UltimateApiKey { get; set; }
    public bool UseExistingUltimateApiKey { get; set; }
    public string UltimateApiBaseUrl { get; set; }
    public string UltimateApiUserName { get; set; }
    public string UltimateApiPassword { get; set; }
    public bool UseExistingUltimateApiPassword { get; set; }
    public bool SyncAlternateEmailWithUltimate { get; set; }
    public bool SyncWorkPhoneWithUltimate { get; set; }
    public bool SyncMobilePhoneWithUltimate { get; set; }
    public bool SyncHireDateWithUltimate { get; set; }
    public bool SyncBirthDateWithUltimate { get; set; }
    public bool SyncManagerWithUltimate { get; set; }
    public bool SyncDepartmentWithUltimate { get; set; }
    public bool SyncJobTitleWithUltimate { get; set; }
    public bool SyncLocationWithUltimate { get; set; }
    public string EmailAddressForUltimateReport { get; set; }
    public bool CreateUkgTicketForLeaveUser { get; set; }
    public bool CreateUkgTicketForTerminatedUser { get; set; }
    public string AssignUkgTicketToHrManager { get; set; }
    public bool AllowDisableUkgTerminatedUser { get; set; }
    public bool AllowDisableUkgLeaveUser { get; set; }
    public bool NotifyAboutEmptyDistributionListsEnabled { get; set; }
    public string NotifyAboutEmptyDistributionListsEmailAddressToNotify { get; set; }
    public int? NotifyAboutEmptyDistributionListsAtDayOfWeek { get; set; }
    public bool SendEmptyDistributionListsNotificationToGroupManager { get; set; }
    public int? SendEmptyDistributionListsNotificationToGroupManagerAtDayOfWeek { get; set; }
    public bool GoogleDomainSharedContactsSyncEnabled { get; set; }
    public string GoogleDomainSharedContactsSyncClientId { get; set; }
    public string GoogleDomainSharedContactsSyncClientSecret { get; set; }
    public bool UseExistingGoogleDomainSharedContactsSyncClientSecret { get; set; }
    public string GoogleDomainSharedContactsSyncClientRefreshToken { get; set; }
    public bool UseExistingGoogleDomainSharedContactsSyncClientRefreshToken { get; set; }
    public string GoogleDomainSharedContactsSyncClientDirectoryName { get; set; }
    public string GoogleDomainSharedContactsSyncEmailAddressToNotify { get; set; }
    public string[] GoogleDomainSharedContactsSyncDomains { get; set; }
    /// <summary>
    /// Null or false: only the locations in GoogleDomainSharedContactsSyncSelectedLocations are synchronized.
    /// </summary>
    public bool? GoogleDomainSharedContactsSyncAllLocations { get; set; }
    public List<int> GoogleDomainSharedContactsSyncSelectedLocations { get; set; } = new List<int>();
    public string HuntressAccountKey { get; set; }
    public string HuntressOrganizationKey { get; set; }
    public bool UseExistingHuntressAccountKey { get; set; }
    public DateTime? HuntressKeysUpdatedUtc { get; set; }
    public string AzureStorageAccountResourceId { get; set; }
    public string AzureStorageAccountKey { get; set; }
    public bool UseExistingAzureStorageAccountKey { get; set; }
    public bool ManageEngineSdpSyncEnabled { get; set; }
    public string ManageEngineSdpEmailAddressToNotify { get; set; }
    public string ManageEngineSdpClientId { get; set; }
    public string ManageEngineSdpClientSecret { get; set; }
    public bool UseExistingManageEngineSdpClientSecret { get; set; }
    public string ManageEngineSdpClientRefreshToken { get; set; }
    public bool UseExistingManageEngineSdpClientRefreshToken { get; set; }
    public string ManageEngineSdpPortalUrlName { get; set; }
    public string ManageEngineSdpSyncTechnicianEmailId { get; set; }
    public int? ManageEngineSdpSyncConnectWiseCompanyId { get; set; }
    public string ManageEngineSdpSyncConnectWiseBoardName { get; set; }
    public string ManageEngineSdpSyncCwUnassignedRequestAutoCloseStatusName { get; set; }
    public bool ExcludeCheckingAzureExpiredApplications { get; set; }
    public bool SendAzureAppsReportToCustomer { get; set; }
    public string AzureAppsReportEmailToNotify { get; set; }
    public int[] AzureAppsReportNotificationGroupIds { get; set; }
    public int? AzureAppsReportDayOfWeek { get; set; }
    public bool IgnoreOversizedMailbox { get; set; }
    public bool AddManagerAsMember { get; set; }
    public int? DefaultDistributionListManagerAccountId { get; set; }
    public bool DisableAutoCreationForOversizedMailbox { get; set; }
    public bool DisableTicketAutoCreationForMissingO365Users { get; set; }
    public bool DisableOpportunityAutoCreationForSharePointStorage { get; set; }
    public bool DisableTicketAutoCreationForSharePointStorage { get; set; }
    public bool NotifyOversizedMailboxes { get; set; }
    public string NotifyOversizedMailboxesEmail { get; set; }
    public bool ConnectWiseTicketIncidentOverrideGlobalPolicy { get; set; }
    public string ConnectWiseTicketIncidentBoardName { get; set; }
    public string ConnectWiseTicketIncidentTypeName { get; set; }
    public string ConnectWiseTicketIncidentSubTypeName { get; set; }
    public double? ConnectWiseTicketIncidentBudgetHours { get; set; }
    public bool ConnectWiseTicketIncidentAutoCloseEnabled { get; set; }
    public bool ConnectWiseTicketIncidentPriorityOverrideGlobalPolicy { get; set; }
    public string ConnectWiseTicketIncidentPriorityInformational { get; set; }
    public string ConnectWiseTicketIncidentPriorityLow { get; set; }
    public string ConnectWiseTicketIncidentPriorityMedium { get; set; }
    public string ConnectWiseTicketIncidentPriorityHigh { get; set; }
    public string ConnectWiseTicketIncidentPriorityEmergency { get; set; }
    public bool ConnectWiseTicketRecommendationOverrideGlobalPolicy { get; set; }
    public string ConnectWiseTicketRecommendationBoardName { get; set; }
    public string ConnectWiseTicketRecommendationTypeName { get; set; }
    public string ConnectWiseTicketRecommendationSubTypeName { get; set; }
    public double? ConnectWiseTicketRecommendationBudgetHours { get; set; }
    public bool ConnectWiseContactOverrideGlobalPolicy { get; set; }
    public string ConnectWiseInactiveContactTicketStatusName { get; set; }
    public string ConnectWiseContactPortalSecurityLevelName { get; set; }
    public bool ConnectWiseTicketRiskDetectionOverrideGlobalPolicy { get; set; }
    public string ConnectWiseTicketRiskDetectionBoardName { get; set; }
    public string ConnectWiseTicketRiskDetectionTypeName { get; set; }
    public string ConnectWiseTicketRiskDetectionSubTypeName { get; set; }
    public double? ConnectWiseTicketRiskDetectionBudgetHours { get; set; }
    public string ConnectWiseTicketRiskDetectionCloseStateName { get; set; }
    public bool ConnectWiseTicketRiskDetectionAutoCloseEnabled { get; set; }
    public bool ConnectWiseTicketExpiringAppleCertificateOverrideGlobalPolicy { get; set; }
    public string ConnectWiseTicketExpiringAppleCertificateBoardName { get; set; }
    public string ConnectWiseTicketExpiringAppleCertificateTypeName { get; set; }
    public string ConnectWiseTicketExpiringAppleCertificateSubTypeName { get; set; }
    public double? ConnectWiseTicketExpiringAppleCertificateBudgetHours { get; set; }
    public bool ConnectWiseTicketExpiringAppleCertificateAutoCloseEnabled { get; set; }
    public string ConnectWiseTicketExpiringAppleCertificateAutoCloseStatusName { get; set; }
    public bool ConnectWiseTicketSecurityComplianceBaselinePolicyOverrideGlobalPolicy { get; set; }
    public string ConnectWiseTicketSecurityComplianceBaselinePolicyBoardName { get; set; }
    public string ConnectWiseTicketSecurityComplianceBaselinePolicyTypeName { get; set; }
    public string ConnectWiseTicketSecurityComplianceBaselinePolicySubTypeName { get; set; }
    public double? ConnectWiseTicketSecurityComplianceBaselinePolicyBudgetHours { get; set; }
    public string ConnectWiseTicketSecurityComplianceBaselinePolicyAutoCloseStatusName { get; set; }
    public string ConnectWiseTicketSecurityComplianceIntuneMdmUserScopeBoardName { get; set; }
    public string ConnectWiseTicketSecurityComplianceIntuneMdmUserScopeTypeName { get; set; }
    public string ConnectWiseTicketSecurityComplianceIntuneMdmUserScopeSubTypeName { get; set; }
    public bool ConnectWiseTicketEmailSecurityAlertOverrideGlobalPolicy { get; set; }
    public string ConnectWiseTicketEmailSecurityAlertBoardName { get; set; }
    public string ConnectWiseTicketEmailSecurityAlertTypeName { get; set; }
    public string ConnectWiseTicketEmailSecurityAlertSubTypeName { get; set; }
    public double? ConnectWiseTicketEmailSecurityAlertBudgetHours { get; set; }
    public int? ConnectWiseTicketEmailSecurityAlertGetDataWithinLastXDays { get; set; }
    public bool ConnectWiseTicketEmailSecurityAlertAutoCloseEnabled { get; set; }
    public string ConnectWiseTicketEmailSecurityAlertAutoCloseStatusName { get; set; }
    public bool ConnectWiseTicketDomainRecordsDoesNotExistOverrideGlobalPolicy { get; set; }
    public string ConnectWiseTicketDomainRecordsDoesNotExistBoardName { get; set; }
    public string ConnectWiseTicketDomainRecordsDoesNotExistTypeName { get; set; }
    public string ConnectWiseTicketDomainRecordsDoesNotExistSubTypeName { get; set; }
    public double? ConnectWiseTicketDomainRecordsDoesNotExistBudgetHours { get; set; }
    public string ConnectWiseTicketDomainRecordsDoesNotExistPriorityName { get; set; }
    public bool SyncEmployeeNumber { get; set; }
    public bool SyncEmployeeStatus { get; set; }
    public int EmployeeNumberCustomField { get; set; }
    public int EmployeeStatusCustomField { get; set; }
    public bool SyncLocationCode { get; set; }
    public int LocationCodeCustomField { get; set; }
    public bool MailboxAccountsMaintenanceInTestMode { get; set; }
    public bool OverrideAutomationIntegrationAutoApproveSettings { get; set; }
    public bool AutoApproveCreateUser { get; set; }
    public bool AutoApproveUpdateUser { get; set; }
    public bool AutoApproveDisableUser { get; set; }
    public bool DisableAutoCreateConnectWiseTicketOnUserRequestApproval { get; set; }
    public bool OverrideCreateUserAutomationIntegrationRequiredFields { get; set; }
    public CreateUserAutomationIntegrationRequiredFields RequiredFields { get; set; }
    public bool OrgMigrationModeEnabled { get; set; }
    public int? OrgMigrationModeDestinationOrgItemId { get; set; }
    public string[] OrgMigrationT2TExcludedAntiviruses { get; set; }
}
