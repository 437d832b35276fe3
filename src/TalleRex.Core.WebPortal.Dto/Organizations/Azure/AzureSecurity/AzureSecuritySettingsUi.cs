/*
 * Gathers one organization's security settings into a single flat object: location-scoped policy
 * switches, report recipients, auto-ticket flags, diagnostic monitoring, baseline checks, consent
 * approvers and identity protection rules. Most settings come as an enable flag followed by the
 * values it governs, such as a location type with selected location ids and excluded users. The
 * class does no validation or cross-checking, so those values are kept whatever their flag says.
 * Arrays declared with an initializer start empty, but the identity protection arrays have none
 * and are null until assigned, so code that reads them must guard against null.
 */
using TalleRex.Core.WebPortal.Dto.MicrosoftOnline;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.RiskDetection;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity;

public class AzureSecuritySettingsUi
{
    public bool AppPermissionsReadOnly { get; set; }

    /// <summary>
    /// Works with EmsSettingsSelectedLocations below. The same enum type recurs for the conditional
    /// access and legacy authentication location pairs.
    /// </summary>
    public AzureSecurityLocationsType EmsSettingsLocationsType { get; set; }
    /// <summary>
    /// Starts as an empty array rather than null, so a fresh instance can be enumerated without a
    /// check.
    /// </summary>
    public int[] EmsSettingsSelectedLocations { get; set; } = [];

    public int[] NotificationGroupIds { get; set; } = [];

    /// <summary>
    /// Each report recipient is an enable flag plus an address string. Nothing ties the two
    /// together, so the address may be null or left over while its flag is false.
    /// </summary>
    public bool EmsSettingsSendReportToOfficerEnabled { get; set; }
    public string? EmsSettingsSendReportToOfficer { get; set; }

    public bool EmsSettingsSendReportToCustomerEnabled { get; set; }
    public string? EmsSettingsSendReportToCustomer { get; set; }
    /// <summary>
    /// Nothing initializes this, so it holds DayOfWeek's zero value, Sunday, until it is assigned.
    /// </summary>
    public DayOfWeek EmsSettingsSendReportToCustomerAtDayOfWeek { get; set; }

    public bool EmsSettingsEnforceStrongAuthTypeEnabled { get; set; }
    /// <summary>
    /// Strong auth types are kept as names, and the array is empty by default.
    /// </summary>
    public string[] EmsSettingsEnforceStrongAuthTypes { get; set; } = [];

    public bool EmsSettingsIncludeMfaCapableUsersInReport { get; set; }
    public bool EmsSettingsIncludeMfaNotCapableUsersInReport { get; set; }

    public bool EmsSettingsDoNotSendMfaComplianceEmailToUsers { get; set; }
    public bool EmsSettingsEnforceMfaWithConditionalAccessRule { get; set; }
    /// <summary>
    /// This is the location scope for the conditional access MFA rule. It uses the same
    /// type-plus-ids pattern as the report location settings.
    /// </summary>
    public AzureSecurityLocationsType EmsSettingsEnforceMfaWithConditionalAccessRuleLocationType { get; set; }
    public int[] EmsSettingsEnforceMfaWithConditionalAccessRuleSelectedLocations { get; set; } = [];

    public bool EmsSettingsBlockLegacyAuthentication { get; set; }
    public AzureSecurityLocationsType EmsSettingsBlockLegacyAuthenticationLocationType { get; set; }
    public int[] EmsSettingsBlockLegacyAuthenticationSelectedLocations { get; set; } = [];
    /// <summary>
    /// Excluded users are kept as strings, while the location selections beside them are integer
    /// ids.
    /// </summary>
    public string[] EmsSettingsBlockLegacyAuthenticationExcludeUsers { get; set; } = [];
    public bool EmsSettingsEnableO365ModernAuthentication { get; set; }
    public bool EmsSettingsO365ModernAuthenticationVisible { get; set; }
    /// <summary>
    /// These flags are named in the negative, so the bool default of false means the feature is not
    /// disabled.
    /// </summary>
    public bool EmsSettingsHideIncidentsFromAdminReportDisabled { get; set; }
    public bool EmsSettingsHideHighSecurityRecommendationsFromAdminReportDisabled { get; set; }
    public bool EmsSettingsHideMediumSecurityRecommendationsFromAdminReportDisabled { get; set; }
    public bool EmsSettingsHideLowSecurityRecommendationsFromAdminReportDisabled { get; set; }
    public bool EmsSettingsExcludeFromGlobalAiSummary { get; set; }

    public bool EmsSettingsSecurityDefaultsEnabled { get; set; }

    /// <summary>
    /// The property is nullable but initialized to Default, so a new instance carries Default
    /// rather than null. A caller can still assign null explicitly.
    /// </summary>
    public SystemPreferredMfaPolicyStateUi? SystemPreferredMfaPolicyState { get; set; } =
        SystemPreferredMfaPolicyStateUi.Default;

    /// <summary>
    /// This non-nullable enum starts at its default (zero) value. The include and exclude group ids
    /// below are free strings and are not checked against this target type.
    /// </summary>
    public SystemPreferredMfaPolicyIncludeTargetTypeUi SystemPreferredMfaPolicyIncludeTargetType { get; set; }
    public string? SystemPreferredMfaPolicyIncludeGroupId { get; set; }
    public string? SystemPreferredMfaPolicyExcludeGroupId { get; set; }

    public bool SystemPreferredMfaPolicyVisible { get; set; }

    public bool EmsSettingsEnforceMfaForEntraIdFreeUsers { get; set; }
    public bool EmsSettingsIncludeEntraIdFreeUsersInMfaConditionalAccess { get; set; }
    public bool EmsSettingsEnforceMfaForEntraIdGuestUsers { get; set; }

    public bool CwOverrideServiceLevel { get; set; }
    /// <summary>
    /// This class-typed property has no initializer, so it is null on a new instance. Its type
    /// repeats the auto-ticket flags that follow, apart from the device diagnosis flag, and adds a
    /// configuration list string.
    /// </summary>
    public ConnectWiseDefaultSyncSettingsUi ConnectWiseServiceLevelDefaults { get; set; }
    public string? ConnectWiseServiceLevelName { get; set; }
    /// <summary>
    /// Each auto-ticket flag is negatively named, so the default false leaves ticket creation for
    /// that category not disabled.
    /// </summary>
    public bool ConnectWiseAutoTicketCreationForIncidentsDisabled { get; set; }
    public bool ConnectWiseAutoTicketCreationForSecurityRecommendationsHighDisabled { get; set; }
    public bool ConnectWiseAutoTicketCreationForSecurityRecommendationsMediumDisabled { get; set; }
    public bool ConnectWiseAutoTicketCreationForSecurityRecommendationsLowDisabled { get; set; }
    public bool ConnectWiseAutoTicketCreationForRiskyUsersDisabled { get; set; }
    public bool ConnectWiseAutoTicketCreationForDeviceDiagnosisDisabled { get; set; }
    public bool ConnectWiseAutoTicketCreationForRiskySignInsDisabled { get; set; }
    public bool ConnectWiseAutoTicketCreationForRiskDetectionsDisabled { get; set; }
    public bool ConnectWiseAutoTicketCreationForExpiringAppleCertificatesDisabled { get; set; }
    public bool ConnectWiseAutoTicketCreationForExpiringAppleVppTokensDisabled { get; set; }
    public bool ConnectWiseAutoTicketCreationForSecurityComplianceBaselinePolicyDisabled { get; set; }
    public bool ConnectWiseAutoTicketCreationForBaselineUserConsentSettingsDisabled { get; set; }
    public bool ConnectWiseAutoTicketCreationForBaselineStandardProtectionDisabled { get; set; }
    public bool ConnectWiseAutoTicketCreationForEmailSecurityAlertsDisabled { get; set; }
    public bool ConnectWiseAutoTicketCreationForDomainsDkimSignatureDisabled { get; set; }

    public bool ConnectWiseAutoTicketCreationForGlobalAdminsWithoutMfaDisabled { get; set; }

    public bool ConnectWiseAutoTicketCreationForIntuneSettingsDisabled { get; set; }

    /// <summary>
    /// Also negatively named. The ticket contact address below is carried independently of this
    /// flag.
    /// </summary>
    public bool ConnectWiseSyncContactsDisabled { get; set; }
    public string? ConnectWiseTicketContactEmailAddress { get; set; }

    /// <summary>
    /// The monitoring flag comes with the workspace id and setting name it refers to.
    /// DiagnosticSettingsCreateUpdateUi carries the same two strings, keyed by an item id.
    /// </summary>
    public bool DiagnosticSettingsMonitoringEnabled { get; set; }
    public string? DiagnosticSettingsWorkspaceId { get; set; }
    public string? DiagnosticSettingsMonitorSettingWithName { get; set; }

    /// <summary>
    /// This flag starts the baseline block. The baseline values that follow are carried as given
    /// whether or not the override is set.
    /// </summary>
    public bool BaseLineOverrideGlobalPolicy { get; set; }
    public bool BaselineAutoRemediateEnabled { get; set; }
    public bool BaselineSafeLinksEnabled { get; set; }
    public bool BaselineMfaEnforcedByConditionalAccess { get; set; }
    public bool BaselineDiagnosticSettingsEnabled { get; set; }
    public bool BaselineUsersCanRegisterApplications { get; set; }
    public bool BaselineRestrictAccessToAzureADPortal { get; set; }
    public bool BaselineRequireMfaAuthToJoinDevices { get; set; }
    public string? BaselineAzureAdLicense { get; set; }

    public bool BaselineBlockLegacyAuthenticationEnabled { get; set; }
    public bool BaselineSpamFilteringEnabled { get; set; }

    public bool BaselineUnifiedAuditLogEnabled { get; set; }
    /// <summary>
    /// A plain int with no range check, which is 0 when never set.
    /// </summary>
    public int BaselineUnifiedAuditLogMinimumDays { get; set; }

    public AuthorizationPolicyUserConsentUi BaselineUserConsentSettings { get; set; }

    public bool BaselineStandardProtectionEnabled { get; set; }

    public string? ConsentApproverContactEmail { get; set; }

    public int[] ConsentApproverPeerIds { get; set; } = [];

    /// <summary>
    /// Each identity protection rule repeats the same shape: an enable flag, an include-users type,
    /// location ids and excluded users.
    /// </summary>
    public bool IdentityProtectionLowRiskySignInRequireMfaEnabled { get; set; }
    public IdentityProtectionIncludeUsersTypeUi IdentityProtectionLowRiskySignInRequireMfaIncludeUsersType { get; set; }

    /// <summary>
    /// This array has no initializer, and neither do the other identity protection location and
    /// exclude arrays below. All of them start null, unlike the arrays earlier in the class.
    /// </summary>
    public int[] IdentityProtectionLowRiskySignInRequireMfaSelectedLocations { get; set; }

    public string[] IdentityProtectionLowRiskySignInRequireMfaExcludeUsers { get; set; }

    public bool IdentityProtectionLowRiskyUserRequirePwChangeEnabled { get; set; }
    public IdentityProtectionIncludeUsersTypeUi IdentityProtectionLowRiskyUserRequirePwChangeIncludeUsersType { get; set; }

    public int[] IdentityProtectionLowRiskyUserRequirePwChangeSelectedLocations { get; set; }

    public string[] IdentityProtectionLowRiskyUserRequirePwChangeExcludeUsers { get; set; }

    public bool IdentityProtectionMedHighRiskySignInBlockEnabled { get; set; }
    public IdentityProtectionIncludeUsersTypeUi IdentityProtectionMedHighRiskySignInBlockIncludeUsersType { get; set; }

    public int[] IdentityProtectionMedHighRiskySignInBlockSelectedLocations { get; set; }

    public string[] IdentityProtectionMedHighRiskySignInBlockExcludeUsers { get; set; }

    public bool IdentityProtectionMedHighRiskyUserBlockEnabled { get; set; }
    public IdentityProtectionIncludeUsersTypeUi IdentityProtectionMedHighRiskyUserBlockIncludeUsersType { get; set; }

    public int[] IdentityProtectionMedHighRiskyUserBlockSelectedLocations { get; set; }

    public string[] IdentityProtectionMedHighRiskyUserBlockExcludeUsers { get; set; }

    public bool OverrideRiskDetectionPolicy { get; set; }
    /// <summary>
    /// Initialized with new(), so the nested policy object exists even when
    /// OverrideRiskDetectionPolicy is false.
    /// </summary>
    public RiskDetectionPolicyUi RiskDetectionPolicy { get; set; } = new();

    /// <summary>
    /// Unlike the detection override above, this flag has no policy object beside it in this class.
    /// </summary>
    public bool OverrideRiskSigninPolicy { get; set; }
}
