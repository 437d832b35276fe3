#nullable enable

namespace TalleRex.Core.WebPortal.Server.Mapper
{
    using System.CodeDom.Compiler;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.GeneralSettings;
    using TalleRex.Providers.Base.HostedSolution;

    public static partial class WebMapper
    {
        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: NotNullIfNotNull("source")]
        private static TalleRex.Core.WebPortal.Dto.Organizations.Organization.GeneralSettings.OrganizationGeneralSettingsUi? ToOrganizationGeneralSettingsUiCore(TalleRex.Providers.Base.HostedSolution.OrganizationGeneralSettings? source)
        {
            if (source == null)
                return null;

            var target = new TalleRex.Core.WebPortal.Dto.Organizations.Organization.GeneralSettings.OrganizationGeneralSettingsUi();
            target.OrganizationServiceLevelId = source.OrganizationServiceLevelId;
            target.OrganizationLogo = source.OrganizationLogoUrl;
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
            target.AdSyncDirection = (global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.GeneralSettings.ADSyncDirection)(source.AdSyncDirection);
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
            target.EmailProtectionReportFrequency = (global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.GeneralSettings.EmailSecurityRecipientProtectionReportFrequency)(source.EmailProtectionReportFrequency);
            target.UltimateSyncEnabled = source.UltimateSyncEnabled;
            target.UltimateApiKey = source.UltimateApiKey;
            target.UseExistingUltimateApiKey = source.UseExistingUltimateApiKey;
            if (source.UltimateApiBaseUrl != null)
            {
                target.UltimateApiBaseUrl = new System.Uri(source.UltimateApiBaseUrl);
            }
            else
            {
                target.UltimateApiBaseUrl = null;
            }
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
            target.HuntressAccountKey = source.HuntressAccountKey;
            target.HuntressOrganizationKey = source.HuntressOrganizationKey;
            target.UseExistingHuntressAccountKey = source.UseExistingHuntressAccountKey;
            target.AzureStorageAccountResourceId = source.AzureStorageAccountResourceId;
            target.AzureStorageAccountKey = source.AzureStorageAccountKey;
            target.UseExistingAzureStorageAccountKey = source.UseExistingAzureStorageAccountKey;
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
            target.AzureAppsReportNotificationGroupIds = AsAutoMapper713(source.AzureAppsReportNotificationGroupIds);
            target.AzureAppsReportDayOfWeek = source.AzureAppsReportDayOfWeek;
            target.IgnoreOversizedMailbox = source.IgnoreOversizedMailbox;
            target.AddManagerAsMember = source.AddManagerAsMember;
            target.DefaultDistributionListManagerAccountId = source.DefaultDistributionListManagerAccountId;
            target.DisableAutoCreationForOversizedMailbox = source.DisableAutoCreationForOversizedMailbox;
            target.DisableTicketAutoCreationForMissingO365Users = source.DisableTicketAutoCreationForMissingO365Users;
            target.DisableOpportunityAutoCreationForSharePointStorage = source.DisableOpportunityAutoCreationForSharePointStorage;
            target.DisableTicketAutoCreationForSharePointStorage = source.DisableTicketAutoCreationForSharePointStorage;
            target.NotifyOversizedMailboxes = source.NotifyOversizedMailboxes;
            target.NotifyOversizedMailboxesEmail = source.NotifyOversizedMailboxesEmail;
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
            target.SyncEmployeeNumber = source.SyncEmployeeNumber;
            target.SyncEmployeeStatus = source.SyncEmployeeStatus;
            target.EmployeeNumberCustomField = (TalleRex.Core.WebPortal.Dto.Settings.Policies.CustomFields.CustomFieldType)source.EmployeeNumberCustomField;
            target.EmployeeStatusCustomField = (TalleRex.Core.WebPortal.Dto.Settings.Policies.CustomFields.CustomFieldType)source.EmployeeStatusCustomField;
            target.SyncLocationCode = source.SyncLocationCode;
            target.LocationCodeCustomField = (TalleRex.Core.WebPortal.Dto.Settings.Policies.CustomFields.CustomFieldType)source.LocationCodeCustomField;
            target.MailboxAccountsMaintenanceInTestMode = source.MailboxAccountsMaintenanceInTestMode;
            target.OverrideAutomationIntegrationAutoApproveSettings = source.OverrideAutomationIntegrationAutoApproveSettings;
            target.AutoApproveCreateUser = source.AutoApproveCreateUser;
            target.AutoApproveUpdateUser = source.AutoApproveUpdateUser;
            target.AutoApproveDisableUser = source.AutoApproveDisableUser;
            target.DisableAutoCreateConnectWiseTicketOnUserRequestApproval = source.DisableAutoCreateConnectWiseTicketOnUserRequestApproval;
            target.OverrideCreateUserAutomationIntegrationRequiredFields = source.OverrideCreateUserAutomationIntegrationRequiredFields;
            target.RequiredFields = AsAutoMapper259(source.RequiredFields);
            target.OrgMigrationModeEnabled = source.OrgMigrationModeEnabled;
            target.OrgMigrationModeDestinationOrgItemId = source.OrgMigrationModeDestinationOrgItemId;
            target.OrgMigrationT2TExcludedAntiviruses = source.OrgMigrationT2TExcludedAntiviruses;
            return target;
        }

        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: NotNullIfNotNull("source")]
        public static TalleRex.Core.WebPortal.Dto.Organizations.Organization.GeneralSettings.OrganizationGeneralSettingsUi? ToOrganizationGeneralSettingsUi(TalleRex.Providers.Base.HostedSolution.OrganizationGeneralSettings? source)
        {
            if (source == null)
                return null;

            var target = ToOrganizationGeneralSettingsUiCore(source);

            target.GoogleDomainSharedContactsSyncLocationsType = Safe<TalleRex.Core.WebPortal.Dto.Organizations.Organization.GeneralSettings.OrganizationGeneralSettingsLocationType>(() =>
#nullable disable
 (!(source.GoogleDomainSharedContactsSyncAllLocations ?? false) ? TalleRex.Core.WebPortal.Dto.Organizations.Organization.GeneralSettings.OrganizationGeneralSettingsLocationType.Selected : TalleRex.Core.WebPortal.Dto.Organizations.Organization.GeneralSettings.OrganizationGeneralSettingsLocationType.All)
#nullable enable
);
            target.GoogleDomainSharedContactsSyncSelectedLocations = Safe<int[]>(() =>
#nullable disable
 source.GoogleDomainSharedContactsSyncSelectedLocations.ToArray()
#nullable enable
);

            return target;
        }
    }
}
