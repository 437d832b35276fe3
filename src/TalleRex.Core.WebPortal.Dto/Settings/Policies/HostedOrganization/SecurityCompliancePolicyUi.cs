using TalleRex.Core.WebPortal.Dto.MicrosoftOnline;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization;

/// <summary>
/// The security compliance data column
/// </summary>
public class SecurityComplianceDataColumnUi
{
    /// <summary>
    /// Gets or sets the identifier.
    /// </summary>
    /// <value>
    /// The identifier.
    /// </value>
    public int Id { get; set; }

    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    /// <value>
    /// The name.
    /// </value>
    public string? Name { get; set; }

    /// <summary>
    /// Gets or sets the short description.
    /// </summary>
    /// <value>
    /// The short description.
    /// </value>
    public string? ShortDescription { get; set; }

    /// <summary>
    /// Gets or sets the long description.
    /// </summary>
    /// <value>
    /// The long description.
    /// </value>
    public string? LongDescription { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is active.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is active; otherwise, <c>false</c>.
    /// </value>
    public bool IsActive { get; set; }
    public List<string> HiddenProperties { get; set; }
    public List<string> ReadonlyProperties { get; set; }
}

/// <summary>
/// A snapshot of a security compliance data column value.
/// </summary>
public class SecurityComplianceDataColumnValueSnapshotUi
{
    /// <summary>
    /// Id of the column this snapshot was taken from; name and descriptions are copied so the
    /// snapshot stands without the column.
    /// </summary>
    public int ColumnId { get; set; }
    public string? ColumnName { get; set; }
    public string? Value { get; set; }
    public string? ShortDescription { get; set; }
    public string? LongDescription { get; set; }
    /// <summary>
    /// When the snapshot value was last updated.
    /// </summary>
    public DateTime LastUpdatedDate { get; set; }
    public List<string> HiddenProperties { get; set; }
    public List<string> ReadonlyProperties { get; set; }
}

/// <summary>
/// The security compliance policy
/// </summary>
public class SecurityCompliancePolicyUi : PolicyUiBase
{
    /// <summary>
    /// Gets or sets the day of week.
    /// </summary>
    /// <value>
    /// The day of week.
    /// </value>
    public DayOfWeek SendReportToCustomerAtDayOfWeek { get; set; }

    /// <summary>
    /// Gets or sets the high severity recommendations threshold.
    /// </summary>
    /// <value>
    /// The high severity recommendations threshold.
    /// </value>
    public double? RecommendationsSeverityHighThreshold { get; set; }

    /// <summary>
    /// Gets or sets the medium severity recommendations threshold.
    /// </summary>
    /// <value>
    /// The medium severity recommendations threshold.
    /// </value>
    public double? RecommendationsSeverityMediumThreshold { get; set; }

    /// <summary>
    /// Gets or sets the low severity recommendations threshold.
    /// </summary>
    /// <value>
    /// The low severity recommendations threshold.
    /// </value>
    public double? RecommendationsSeverityLowThreshold { get; set; }

    /// <summary>
    /// True when auto-remediation of failed baseline settings is permitted.
    /// </summary>
    public bool BaselineAutoRemediateEnabled { get; set; }

    /// <summary>
    /// Baseline flags: each records whether the setting is expected in the baseline comparison.
    /// </summary>
    public bool BaselineSafeLinksEnabled { get; set; }

    /// <summary>
    /// Expected state for MFA enforced through Conditional Access.
    /// </summary>
    public bool BaselineMfaEnforcedByConditionalAccess { get; set; }

    /// <summary>
    /// Expected state for diagnostic settings.
    /// </summary>
    public bool BaselineDiagnosticSettingsEnabled { get; set; }

    /// <summary>
    /// Expected state for whether users may register applications.
    /// </summary>
    public bool BaselineUsersCanRegisterApplications { get; set; }

    /// <summary>
    /// Expected state for restricting access to the Entra ID portal.
    /// </summary>
    public bool BaselineRestrictAccessToAzureADPortal { get; set; }

    /// <summary>
    /// Expected state for requiring MFA to join devices.
    /// </summary>
    public bool BaselineRequireMfaAuthToJoinDevices { get; set; }

    /// <summary>
    /// Expected state for blocking legacy authentication.
    /// </summary>
    public bool BaselineBlockLegacyAuthenticationEnabled { get; set; }

    /// <summary>
    /// Expected state for spam filtering.
    /// </summary>
    public bool BaselineSpamFilteringEnabled { get; set; }

    /// <summary>
    /// Expected state for the unified audit log; paired with the minimum days below.
    /// </summary>
    public bool BaselineUnifiedAuditLogEnabled { get; set; }

    /// <summary>
    /// Minimum audit log retention in days; only meaningful alongside the unified audit log flag.
    /// </summary>
    public int BaselineUnifiedAuditLogMinimumDays { get; set; }

    /// <summary>
    /// Entra ID license of the baseline.
    /// </summary>
    public string BaselineAzureAdLicense { get; set; } = string.Empty;

    /// <summary>
    /// Expected user consent settings; marked non-null but left unset, so callers must assign it
    /// before use.
    /// </summary>
    public AuthorizationPolicyUserConsentUi BaselineUserConsentSettings { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the standard protection baseline is enabled.
    /// </summary>
    public bool BaselineStandardProtectionEnabled { get; set; }

    /// <summary>
    /// Peer ids of the consent approvers. Empty by default.
    /// </summary>
    public int[] ConsentApproverPeers { get; set; } = [];

    /// <summary>
    /// Contact email of the consent approver.
    /// </summary>
    public string ConsentApproverContactEmail { get; set; } = string.Empty;

    /// <summary>
    /// Days after which a consent approval request is sent again. Defaults to 3.
    /// </summary>
    public int ConsentApprovalResendAfterDays { get; set; } = 3;

    /// <summary>
    /// Gets or sets the default DMARC record value.
    /// </summary>
    public string DefaultDmarcRecordValue { get; set; } = string.Empty;

    /// <summary>
    /// True when MFA is enforced for Entra ID Free users.
    /// Default false.
    /// </summary>
    public bool EnforceMfaForEntraIdFreeUsers { get; set; }

    /// <summary>
    /// True to include Entra ID Free users in the Conditional Access MFA policy.
    /// Default false.
    /// </summary>
    public bool IncludeEntraIdFreeUsersInMfaConditionalAccess { get; set; }

    /// <summary>
    /// True when MFA is enforced for guest users.
    /// Default false.
    /// </summary>
    public bool EnforceMfaForEntraIdGuestUsers { get; set; }

    /// <summary>
    /// Sensitivity label definitions as JSON.
    /// </summary>
    public string SensitivityLabelsDefinitionsJson { get; set; } = string.Empty;
    /// <summary>
    /// Gets or sets the label policy name.
    /// </summary>
    /// <value>
    /// The label policy name.
    /// </value>
    public string SensitivityLabelPolicyName { get; set; } = "Default Sensitivity Policy";

    /// <summary>
    /// Gets or sets a value indicating whether [sensitivity label compliance check enabled].
    /// </summary>
    /// <value>
    ///   <c>true</c> if [sensitivity label compliance check enabled]; otherwise, <c>false</c>.
    /// </value>
    public bool SensitivityLabelComplianceCheckEnabled { get; set; } = true;

    // ---- AI: security posture analysis ---------------------------------------

    /// <summary>
    /// Addition to the built-in AI customer posture analysis prompt. Blank = none.
    /// </summary>
    public string AiCustomerPostureAnalysisPrompt { get; set; } = string.Empty;

    /// <summary>
    /// Addition to the built-in AI global portfolio summary prompt.
    /// </summary>
    public string AiGlobalPortfolioSummaryPrompt { get; set; } = string.Empty;
}
