namespace TalleRex.EnterpriseServer.Base.HostedSolution;

/// <summary>
/// The Entra ID security settings of an organization: MFA compliance reports and enforcement,
/// legacy authentication, the security baseline (a null baseline value falls back to the
/// reseller policy), identity protection rules, and which ConnectWise tickets are turned off (a
/// null switch counts as off, except device diagnosis).
/// </summary>
public class OrganizationAzureSecuritySettings
{
    public bool? EmsSettingsAllLocations { get; set; }
    public bool EmsSettingsLocationsNone { get; set; }
    public int[] EmsSettingsSelectedLocations { get; set; } = [];
    public int[] NotificationGroupIds { get; set; } = [];
    public bool EmsSettingsSendReportToOfficerEnabled { get; set; }
    public string EmsSettingsSendReportToOfficer { get; set; }
    public bool EmsSettingsSendReportToCustomerEnabled { get; set; }
    public string EmsSettingsSendReportToCustomer { get; set; }
    public DayOfWeek EmsSettingsSendReportToCustomerAtDayOfWeek { get; set; }
    public bool EmsSettingsEnforceStrongAuthTypeEnabled { get; set; }
    /// <summary>
    /// The strong authentication types, comma-separated.
    /// </summary>
    public string EmsSettingsEnforceStrongAuthType { get; set; }
    public bool EmsSettingsIncludeMfaCapableUsersInReport { get; set; }
    public bool EmsSettingsIncludeMfaNotCapableUsersInReport { get; set; }
    public bool EmsSettingsDoNotSendMfaComplianceEmailToUsers { get; set; }
    public bool EmsSettingsEnforceMfaWithConditionalAccessRule { get; set; }
    public bool? EmsSettingsEnforceMfaWithConditionalAccessRuleAllLocations { get; set; }
    public int[] EmsSettingsEnforceMfaWithConditionalAccessRuleSelectedLocations { get; set; } = [];
    public bool EmsSettingsBlockLegacyAuthentication { get; set; }
    public bool? EmsSettingsBlockLegacyAuthenticationAllLocations { get; set; }
    public int[] EmsSettingsBlockLegacyAuthenticationSelectedLocations { get; set; } = [];
    public string[] EmsSettingsBlockLegacyAuthenticationExcludeUsers { get; set; } = [];
    public bool EmsSettingsEnableO365ModernAuthentication { get; set; }
    public bool EmsSettingsHideIncidentsFromAdminReportDisabled { get; set; }
    public bool EmsSettingsHideHighSecurityRecommendationsFromAdminReportDisabled { get; set; }
    public bool EmsSettingsHideMediumSecurityRecommendationsFromAdminReportDisabled { get; set; }
    public bool EmsSettingsHideLowSecurityRecommendationsFromAdminReportDisabled { get; set; }
    public bool EmsSettingsExcludeFromGlobalAiSummary { get; set; }
    public bool EmsSettingsSecurityDefaultsEnabled { get; set; }
    public string SystemPreferredMfaPolicyIncludeGroupId { get; set; }
    public string SystemPreferredMfaPolicyExcludeGroupId { get; set; }
    public bool? EmsSettingsEnforceMfaForEntraIdFreeUsers { get; set; }
    public bool? EmsSettingsIncludeEntraIdFreeUsersInMfaConditionalAccess { get; set; }
    public bool? EmsSettingsEnforceMfaForEntraIdGuestUsers { get; set; }
    public bool? ConnectWiseAutoTicketCreationForIncidentsDisabled { get; set; }
    public bool? ConnectWiseAutoTicketCreationForSecurityRecommendationsHighDisabled { get; set; }
    public bool? ConnectWiseAutoTicketCreationForSecurityRecommendationsMediumDisabled { get; set; }
    public bool? ConnectWiseAutoTicketCreationForSecurityRecommendationsLowDisabled { get; set; }
    public bool? ConnectWiseAutoTicketCreationForRiskyUsersDisabled { get; set; }
    public bool? ConnectWiseAutoTicketCreationForDeviceDiagnosisDisabled { get; set; }
    public bool? ConnectWiseAutoTicketCreationForRiskySignInsDisabled { get; set; }
    public bool? ConnectWiseAutoTicketCreationForRiskDetectionsDisabled { get; set; }
    public bool? ConnectWiseAutoTicketCreationForExpiringAppleCertificatesDisabled { get; set; }
    public bool? ConnectWiseAutoTicketCreationForExpiringAppleVppTokensDisabled { get; set; }
    public bool? ConnectWiseAutoTicketCreationForSecurityComplianceBaselinePolicyDisabled { get; set; }
    public bool? ConnectWiseAutoTicketCreationForBaselineUserConsentSettingsDisabled { get; set; }
    public bool? ConnectWiseAutoTicketCreationForBaselineStandardProtectionDisabled { get; set; }
    public bool? ConnectWiseAutoTicketCreationForEmailSecurityAlertsDisabled { get; set; }
    public bool? ConnectWiseAutoTicketCreationForDomainsDkimSignatureDisabled { get; set; }
    public bool? ConnectWiseAutoTicketCreationForGlobalAdminsWithoutMfaDisabled { get; set; }
    public bool? ConnectWiseAutoTicketCreationForIntuneSettingsDisabled { get; set; }
    public bool? ConnectWiseSyncContactsDisabled { get; set; }
    public string ConnectWiseTicketContactEmailAddress { get; set; }
    public bool DiagnosticSettingsMonitoringEnabled { get; set; }
    public string DiagnosticSettingsWorkspaceId { get; set; }
    public string DiagnosticSettingsMonitorSettingWithName { get; set; }
    public bool BaseLineOverrideGlobalPolicy { get; set; }
    public bool? BaselineAutoRemediateEnabled { get; set; }
    public bool? BaselineSafeLinksEnabled { get; set; }
    public bool? BaselineMfaEnforcedByConditionalAccess { get; set; }
    public bool? BaselineDiagnosticSettingsEnabled { get; set; }
    public bool? BaselineUsersCanRegisterApplications { get; set; }
    public bool? BaselineRestrictAccessToAzureADPortal { get; set; }
    public bool? BaselineRequireMfaAuthToJoinDevices { get; set; }
    public string BaselineAzureAdLicense { get; set; }
    public bool? BaselineBlockLegacyAuthenticationEnabled { get; set; }
    public bool? BaselineSpamFilteringEnabled { get; set; }
    public bool? BaselineUnifiedAuditLogEnabled { get; set; }
    public int? BaselineUnifiedAuditLogMinimumDays { get; set; }
    public bool? BaselineStandardProtectionEnabled { get; set; }
    public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.AuthorizationPolicyUserConsent? BaselineUserConsentSettings { get; set; }
    public string ConsentApproverContactEmail { get; set; }
    public int[] ConsentApproverPeerIds { get; set; } = [];
    public bool IdentityProtectionLowRiskySignInRequireMfaEnabled { get; set; }
    public bool? IdentityProtectionLowRiskySignInRequireMfaAllUsers { get; set; }
    public int[] IdentityProtectionLowRiskySignInRequireMfaSelectedLocations { get; set; } = [];
    public string[] IdentityProtectionLowRiskySignInRequireMfaExcludeUsers { get; set; } = [];
    public bool IdentityProtectionLowRiskyUserRequirePwChangeEnabled { get; set; }
    public bool? IdentityProtectionLowRiskyUserRequirePwChangeAllUsers { get; set; }
    public int[] IdentityProtectionLowRiskyUserRequirePwChangeSelectedLocations { get; set; } = [];
    public string[] IdentityProtectionLowRiskyUserRequirePwChangeExcludeUsers { get; set; } = [];
    public bool IdentityProtectionMedHighRiskySignInBlockEnabled { get; set; }
    public bool? IdentityProtectionMedHighRiskySignInBlockAllUsers { get; set; }
    public int[] IdentityProtectionMedHighRiskySignInBlockSelectedLocations { get; set; } = [];
    public string[] IdentityProtectionMedHighRiskySignInBlockExcludeUsers { get; set; } = [];
    public bool IdentityProtectionMedHighRiskyUserBlockEnabled { get; set; }
    public bool? IdentityProtectionMedHighRiskyUserBlockAllUsers { get; set; }
    public int[] IdentityProtectionMedHighRiskyUserBlockSelectedLocations { get; set; } = [];
    public string[] IdentityProtectionMedHighRiskyUserBlockExcludeUsers { get; set; } = [];
    public bool OverrideRiskDetectionPolicy { get; set; }
    public bool OverrideRiskSigninPolicy { get; set; }
}
