/*
 * Converts a hosted organization's security compliance policy between its UI DTO and the key-value
 * UserSettings store, in both directions. Reading runs a core mapping first and then parses each
 * setting from its own key, and each property has its own fallback for a missing or unparsable
 * value. Writing has a local Construct that writes every key as text, and then the
 * Mapperly-generated FillUserSettingsTypeCore fills the same object. That method's ignore lists
 * stop the generated code from touching the keys written by hand. Formats pair up across the two
 * directions: booleans as "True"/"False", the weekday as its integer, and approver peers as a
 * comma-joined list. A generated mapping from UserSettings to an anti-malware policy DTO is also
 * declared, with most of its target properties excluded.
 */
using System.Globalization;
using Riok.Mapperly.Abstractions;
using BaseDto = TalleRex.Core.WebPortal.Dto;
using EsBase = TalleRex.EnterpriseServer.Base;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
	// SecurityCompliancePolicyUi <-> EsBase.Users.UserSettings, read and written key by key.
	// Every read is wrapped so that a missing or malformed value falls back to a default.
	public static BaseDto.Settings.Policies.HostedOrganization.SecurityCompliancePolicyUi ToSecurityCompliancePolicyUi(EsBase.Users.UserSettings source)
	{
		// A null settings object yields null rather than a DTO full of defaults, so callers must
		// check the result.
		if (source == null)
			return null;

		// The core mapping runs first. Every assignment below comes after it, so these hand-parsed
		// values win over anything the core mapping set for the same property.
		var target = ToSecurityCompliancePolicyUiCore(source);
		// The stored text is the DayOfWeek integer, where Sunday is 0. "3" becomes Wednesday. A
		// missing or non-numeric value takes the UserSettings default constant instead. This
		// matches the write side, which stores ((int)day).ToString().
		target.SendReportToCustomerAtDayOfWeek = Safe<DayOfWeek>(() =>
			int.TryParse(source[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_SEND_REPORT_TO_CUSTOMER_AT_DAY_OF_WEEK_KEY], out var day)
				? (DayOfWeek)day
				: (DayOfWeek)EsBase.Users.UserSettings.SecurityCompliancePolicy_SendReportToCustomerAtDayOfWeek_DefaultValue);
		// The value is parsed with the invariant culture and allows thousands separators, so
		// "1,250.5" reads as 1250.5 on any server locale. A missing or unparsable value gives
		// null, not zero, so the UI can tell "unset" apart from 0.
		target.RecommendationsSeverityHighThreshold = Safe<double?>(() =>
			double.TryParse(source[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_RECOMMENDATIONS_SEVERITY_HIGH_THRESHOLD], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var high) ? high : null);
		// Same rules as the high threshold: invariant culture with thousands separators allowed,
		// and null when missing or unparsable.
		target.RecommendationsSeverityMediumThreshold = Safe<double?>(() =>
			double.TryParse(source[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_RECOMMENDATIONS_SEVERITY_MEDIUM_THRESHOLD], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var medium) ? medium : null);
		// This uses the overload without an explicit NumberStyles, still with the invariant
		// culture. A missing or unparsable value gives null.
		target.RecommendationsSeverityLowThreshold = Safe<double?>(() =>
			double.TryParse(source[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_RECOMMENDATIONS_SEVERITY_LOW_THRESHOLD], CultureInfo.InvariantCulture, out var low) ? low : null);
		// bool.TryParse accepts "True" or "false" in any case, with surrounding whitespace. A
		// missing key, or text such as "yes" or "1", fails the parse, and the && makes the result
		// false.
		target.BaselineAutoRemediateEnabled = Safe<bool>(() =>
			bool.TryParse(source[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_BASELINE_AUTO_REMEDIATE_ENABLED], out var enabled) && enabled);
		// Same pattern: the flag is on only when the stored text parses to true, so it is off by
		// default.
		target.BaselineSafeLinksEnabled = Safe<bool>(() =>
			bool.TryParse(source[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_BASELINE_SAFE_LINKS_ENABLED], out var enabled) && enabled);
		// Off unless the stored text parses to true.
		target.BaselineMfaEnforcedByConditionalAccess = Safe<bool>(() =>
			bool.TryParse(source[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_BASELINE_MFA_ENFORCED_BY_CONDITIONAL_ACCESS], out var enabled) && enabled);
		target.BaselineDiagnosticSettingsEnabled = Safe<bool>(() =>
			bool.TryParse(source[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_BASELINE_DIAGNOSTIC_SETTINGS_ENABLED], out var enabled) && enabled);
		target.BaselineUsersCanRegisterApplications = Safe<bool>(() =>
			bool.TryParse(source[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_BASELINE_USERS_CAN_REGISTER_APPLICATIONS], out var enabled) && enabled);
		target.BaselineRestrictAccessToAzureADPortal = Safe<bool>(() =>
			bool.TryParse(source[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_BASELINE_RESTRICT_ACCESS_TO_AZURE_AD_PORTAL], out var enabled) && enabled);
		target.BaselineRequireMfaAuthToJoinDevices = Safe<bool>(() =>
			bool.TryParse(source[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_BASELINE_REQUIRE_MFA_AUTH_TO_JOIN_DEVICES], out var enabled) && enabled);
		// A missing key becomes an empty string. Stored text is returned untrimmed, because
		// trimming happens only on the write side.
		target.BaselineAzureAdLicense = Safe<string>(() =>
			source[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_BASELINE_AZURE_AD_LICENSE] ?? string.Empty);
		target.BaselineBlockLegacyAuthenticationEnabled = Safe<bool>(() =>
			bool.TryParse(source[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_BASELINE_BLOCK_LEGACY_AUTHENTICATION_ENABLED], out var enabled) && enabled);
		target.BaselineSpamFilteringEnabled = Safe<bool>(() =>
			bool.TryParse(source[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_BASELINE_SPAM_FILTERING_ENABLED], out var enabled) && enabled);
		// Unlike the plain flags above, a missing or unparsable value here falls back to the
		// UserSettings default constant rather than false. A stored "False" still reads as false.
		target.BaselineUnifiedAuditLogEnabled = Safe<bool>(() =>
			bool.TryParse(source[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_BASELINE_UNIFIED_AUDIT_LOG_ENABLED], out var enabled)
				? enabled
				: EsBase.Users.UserSettings.SecurityCompliancePolicy_BaselineUnifiedAuditLogEnabled_DefaultValue);
		// A missing or non-numeric value gives 0. Any integer that parses, including a negative
		// one, is passed through unchanged.
		target.BaselineUnifiedAuditLogMinimumDays = Safe<int>(() =>
			int.TryParse(source[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_BASELINE_UNIFIED_AUDIT_LOG_MINIMUM_DAYS], out var minimumDays) ? minimumDays : 0);

		// The source is given to the consent mapper through its src field. It is assigned before
		// ResolveUserConsent is handed to Eval, because the field is the only way the settings
		// reach that resolver.
		var userConsent = new UserConsentMapper();
		userConsent.src = source;
		target.BaselineUserConsentSettings = Eval<BaseDto.MicrosoftOnline.AuthorizationPolicyUserConsentUi>(userConsent.ResolveUserConsent);

		// As with the audit-log flag, only an unparsable or missing value uses the UserSettings
		// default constant. A stored "True" or "False" wins.
		target.BaselineStandardProtectionEnabled = Safe<bool>(() =>
			bool.TryParse(source[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_BASELINE_STANDARD_PROTECTION_ENABLED], out var enabled)
				? enabled
				: EsBase.Users.UserSettings.SecurityCompliancePolicy_BaselineStandardProtectionEnabled_DefaultValue);
		// The stored text is a comma-separated list. Entries are trimmed, and any that are empty
		// after trimming are dropped, so " 12, 5,,9 " gives [12, 5, 9]. A missing key becomes "",
		// which yields an empty array. An entry that is not an integer makes Convert.ToInt32 throw
		// inside the lambda passed to Safe.
		target.ConsentApproverPeers = Safe<int[]>(() =>
			(source[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_AZURE_CONSENT_APPROVER_PEERS] ?? string.Empty)
				.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
				.Select(x => Convert.ToInt32(x, CultureInfo.InvariantCulture))
				.ToArray());
		// A missing key becomes an empty string. The write side trims before storing.
		target.ConsentApproverContactEmail = Safe<string>(() =>
			source[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_AZURE_CONSENT_APPROVER_CONTACT] ?? string.Empty);
		// The value must parse and be greater than zero. "0", "-3" or a missing key all give the
		// UserSettings default. For example, "14" gives 14.
		target.ConsentApprovalResendAfterDays = Safe<int>(() =>
			int.TryParse(source[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_AZURE_CONSENT_RESEND_AFTER_DAYS], out var days) && days > 0
				? days
				: EsBase.Users.UserSettings.SecurityCompliancePolicy_AzureConsentResendAfterDays_DefaultValue);
		// The record text is returned as stored, with an empty string when the key is missing.
		target.DefaultDmarcRecordValue = Safe<string>(() =>
			source[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_DEFAULT_DMARC_RECORD_VALUE] ?? string.Empty);
		// Off unless the stored text parses to true.
		target.EnforceMfaForEntraIdFreeUsers = Safe<bool>(() =>
			bool.TryParse(source[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_ENFORCE_MFA_FOR_ENTRA_ID_FREE_USERS], out var enabled) && enabled);
		// The logic is inverted to default to true. If the parse fails, !TryParse is true and
		// short-circuits. If it succeeds, the result is the parsed value. So a missing key or
		// "abc" gives true, and only a stored "False" gives false.
		target.IncludeEntraIdFreeUsersInMfaConditionalAccess = Safe<bool>(() =>
			!bool.TryParse(source[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_INCLUDE_ENTRA_ID_FREE_USERS_IN_MFA_CONDITIONAL_ACCESS], out var enabled) || enabled);
		target.EnforceMfaForEntraIdGuestUsers = Safe<bool>(() =>
			bool.TryParse(source[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_ENFORCE_MFA_FOR_ENTRA_ID_GUEST_USERS], out var enabled) && enabled);
		// The JSON is passed through as a raw string and is not parsed or checked here. A missing
		// key gives an empty string.
		target.SensitivityLabelsDefinitionsJson = Safe<string>(() =>
			source[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_SENSITIVITY_LABELS_DEFINITIONS_JSON] ?? string.Empty);
		// The literal name applies only when the key is missing, that is when the lookup returns
		// null. A stored empty string is kept as "".
		target.SensitivityLabelPolicyName = Safe<string>(() =>
			source[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_SENSITIVITY_LABEL_POLICY_NAME] ?? "Default Sensitivity Policy");
		// Defaults to true in the same way as the Entra ID free-users flag: only a parsable
		// "False" turns it off.
		target.SensitivityLabelComplianceCheckEnabled = Safe<bool>(() =>
			!bool.TryParse(source[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_SENSITIVITY_LABEL_COMPLIANCE_CHECK_ENABLED], out var enabled) || enabled);
		// A null, empty or whitespace-only stored prompt is replaced by the UserSettings default
		// prompt. Otherwise the stored text is returned as it is, read again from the same key.
		target.AiCustomerPostureAnalysisPrompt = Safe<string>(() =>
			string.IsNullOrWhiteSpace(source[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_AI_CUSTOMER_POSTURE_ANALYSIS_PROMPT])
				? EsBase.Users.UserSettings.SecurityCompliancePolicy_AiCustomerPostureAnalysisPrompt_DefaultValue
				: source[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_AI_CUSTOMER_POSTURE_ANALYSIS_PROMPT]);
		// Same rule as the posture prompt: blank text falls back to this prompt's own default
		// constant.
		target.AiGlobalPortfolioSummaryPrompt = Safe<string>(() =>
			string.IsNullOrWhiteSpace(source[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_AI_GLOBAL_PORTFOLIO_SUMMARY_PROMPT])
				? EsBase.Users.UserSettings.SecurityCompliancePolicy_AiGlobalPortfolioSummaryPrompt_DefaultValue
				: source[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_AI_GLOBAL_PORTFOLIO_SUMMARY_PROMPT]);
		return target;
	}

	/// <summary>
	/// Mapperly generates this body. Each DTO property that Construct writes by hand is listed as
	/// an ignored source, so the generated code copies only the remaining properties into the same
	/// UserSettings. IsChanged is excluded as a target. A property added to the DTO must either get
	/// a key in Construct plus an entry here, or be left to the generated mapping.
	/// </summary>
	[MapperIgnoreTarget(nameof(EsBase.Users.UserSettings.IsChanged))]
	[MapperIgnoreSource(nameof(BaseDto.Settings.Policies.HostedOrganization.SecurityCompliancePolicyUi.SendReportToCustomerAtDayOfWeek))]
	[MapperIgnoreSource(nameof(BaseDto.Settings.Policies.HostedOrganization.SecurityCompliancePolicyUi.RecommendationsSeverityHighThreshold))]
	[MapperIgnoreSource(nameof(BaseDto.Settings.Policies.HostedOrganization.SecurityCompliancePolicyUi.RecommendationsSeverityMediumThreshold))]
	[MapperIgnoreSource(nameof(BaseDto.Settings.Policies.HostedOrganization.SecurityCompliancePolicyUi.RecommendationsSeverityLowThreshold))]
	[MapperIgnoreSource(nameof(BaseDto.Settings.Policies.HostedOrganization.SecurityCompliancePolicyUi.BaselineAutoRemediateEnabled))]
	[MapperIgnoreSource(nameof(BaseDto.Settings.Policies.HostedOrganization.SecurityCompliancePolicyUi.BaselineSafeLinksEnabled))]
	[MapperIgnoreSource(nameof(BaseDto.Settings.Policies.HostedOrganization.SecurityCompliancePolicyUi.BaselineMfaEnforcedByConditionalAccess))]
	[MapperIgnoreSource(nameof(BaseDto.Settings.Policies.HostedOrganization.SecurityCompliancePolicyUi.BaselineDiagnosticSettingsEnabled))]
	[MapperIgnoreSource(nameof(BaseDto.Settings.Policies.HostedOrganization.SecurityCompliancePolicyUi.BaselineUsersCanRegisterApplications))]
	[MapperIgnoreSource(nameof(BaseDto.Settings.Policies.HostedOrganization.SecurityCompliancePolicyUi.BaselineRestrictAccessToAzureADPortal))]
	[MapperIgnoreSource(nameof(BaseDto.Settings.Policies.HostedOrganization.SecurityCompliancePolicyUi.BaselineRequireMfaAuthToJoinDevices))]
	[MapperIgnoreSource(nameof(BaseDto.Settings.Policies.HostedOrganization.SecurityCompliancePolicyUi.BaselineAzureAdLicense))]
	[MapperIgnoreSource(nameof(BaseDto.Settings.Policies.HostedOrganization.SecurityCompliancePolicyUi.BaselineBlockLegacyAuthenticationEnabled))]
	[MapperIgnoreSource(nameof(BaseDto.Settings.Policies.HostedOrganization.SecurityCompliancePolicyUi.BaselineSpamFilteringEnabled))]
	[MapperIgnoreSource(nameof(BaseDto.Settings.Policies.HostedOrganization.SecurityCompliancePolicyUi.BaselineUnifiedAuditLogEnabled))]
	[MapperIgnoreSource(nameof(BaseDto.Settings.Policies.HostedOrganization.SecurityCompliancePolicyUi.BaselineUnifiedAuditLogMinimumDays))]
	[MapperIgnoreSource(nameof(BaseDto.Settings.Policies.HostedOrganization.SecurityCompliancePolicyUi.BaselineUserConsentSettings))]
	[MapperIgnoreSource(nameof(BaseDto.Settings.Policies.HostedOrganization.SecurityCompliancePolicyUi.BaselineStandardProtectionEnabled))]
	[MapperIgnoreSource(nameof(BaseDto.Settings.Policies.HostedOrganization.SecurityCompliancePolicyUi.ConsentApproverPeers))]
	[MapperIgnoreSource(nameof(BaseDto.Settings.Policies.HostedOrganization.SecurityCompliancePolicyUi.ConsentApproverContactEmail))]
	[MapperIgnoreSource(nameof(BaseDto.Settings.Policies.HostedOrganization.SecurityCompliancePolicyUi.ConsentApprovalResendAfterDays))]
	[MapperIgnoreSource(nameof(BaseDto.Settings.Policies.HostedOrganization.SecurityCompliancePolicyUi.DefaultDmarcRecordValue))]
	[MapperIgnoreSource(nameof(BaseDto.Settings.Policies.HostedOrganization.SecurityCompliancePolicyUi.EnforceMfaForEntraIdFreeUsers))]
	[MapperIgnoreSource(nameof(BaseDto.Settings.Policies.HostedOrganization.SecurityCompliancePolicyUi.IncludeEntraIdFreeUsersInMfaConditionalAccess))]
	[MapperIgnoreSource(nameof(BaseDto.Settings.Policies.HostedOrganization.SecurityCompliancePolicyUi.EnforceMfaForEntraIdGuestUsers))]
	[MapperIgnoreSource(nameof(BaseDto.Settings.Policies.HostedOrganization.SecurityCompliancePolicyUi.SensitivityLabelsDefinitionsJson))]
	[MapperIgnoreSource(nameof(BaseDto.Settings.Policies.HostedOrganization.SecurityCompliancePolicyUi.SensitivityLabelPolicyName))]
	[MapperIgnoreSource(nameof(BaseDto.Settings.Policies.HostedOrganization.SecurityCompliancePolicyUi.SensitivityLabelComplianceCheckEnabled))]
	[MapperIgnoreSource(nameof(BaseDto.Settings.Policies.HostedOrganization.SecurityCompliancePolicyUi.AiCustomerPostureAnalysisPrompt))]
	[MapperIgnoreSource(nameof(BaseDto.Settings.Policies.HostedOrganization.SecurityCompliancePolicyUi.AiGlobalPortfolioSummaryPrompt))]
	private static partial void FillUserSettingsTypeCore(BaseDto.Settings.Policies.HostedOrganization.SecurityCompliancePolicyUi source, [MappingTarget] EsBase.Users.UserSettings target);

	/// <summary>
	/// A null DTO returns null. Otherwise it builds a fresh UserSettings: the hand-written keys
	/// come first, then the generated fill.
	/// </summary>
	public static EsBase.Users.UserSettings ToUserSettings(BaseDto.Settings.Policies.HostedOrganization.SecurityCompliancePolicyUi source)
	{
		// Writes one key per hand-mapped property, in a text format that
		// ToSecurityCompliancePolicyUi can parse back.
		static EsBase.Users.UserSettings Construct(BaseDto.Settings.Policies.HostedOrganization.SecurityCompliancePolicyUi src)
		{
			// A new, empty settings object is created each time, so no keys survive from an
			// earlier settings instance.
			var settings = new EsBase.Users.UserSettings();
			// The weekday is stored as its enum integer, so Friday becomes "5". The read side
			// casts it back the same way.
			settings[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_SEND_REPORT_TO_CUSTOMER_AT_DAY_OF_WEEK_KEY] = ((int)src.SendReportToCustomerAtDayOfWeek).ToString();
			// A null threshold stores null. A value is written with the invariant culture, so 0.75
			// becomes "0.75" regardless of locale.
			settings[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_RECOMMENDATIONS_SEVERITY_HIGH_THRESHOLD] = src.RecommendationsSeverityHighThreshold?.ToString(CultureInfo.InvariantCulture);
			settings[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_RECOMMENDATIONS_SEVERITY_MEDIUM_THRESHOLD] = src.RecommendationsSeverityMediumThreshold?.ToString(CultureInfo.InvariantCulture);
			settings[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_RECOMMENDATIONS_SEVERITY_LOW_THRESHOLD] = src.RecommendationsSeverityLowThreshold?.ToString(CultureInfo.InvariantCulture);
			// bool.ToString gives "True" or "False", which bool.TryParse on the read side accepts.
			// The same holds for every boolean key below.
			settings[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_BASELINE_AUTO_REMEDIATE_ENABLED] = src.BaselineAutoRemediateEnabled.ToString(CultureInfo.InvariantCulture);
			settings[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_BASELINE_SAFE_LINKS_ENABLED] = src.BaselineSafeLinksEnabled.ToString(CultureInfo.InvariantCulture);
			settings[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_BASELINE_MFA_ENFORCED_BY_CONDITIONAL_ACCESS] = src.BaselineMfaEnforcedByConditionalAccess.ToString(CultureInfo.InvariantCulture);
			settings[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_BASELINE_DIAGNOSTIC_SETTINGS_ENABLED] = src.BaselineDiagnosticSettingsEnabled.ToString(CultureInfo.InvariantCulture);
			settings[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_BASELINE_USERS_CAN_REGISTER_APPLICATIONS] = src.BaselineUsersCanRegisterApplications.ToString(CultureInfo.InvariantCulture);
			settings[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_BASELINE_RESTRICT_ACCESS_TO_AZURE_AD_PORTAL] = src.BaselineRestrictAccessToAzureADPortal.ToString(CultureInfo.InvariantCulture);
			settings[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_BASELINE_REQUIRE_MFA_AUTH_TO_JOIN_DEVICES] = src.BaselineRequireMfaAuthToJoinDevices.ToString(CultureInfo.InvariantCulture);
			// The license text is trimmed before storing. A null value stays null.
			settings[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_BASELINE_AZURE_AD_LICENSE] = src.BaselineAzureAdLicense?.Trim();
			settings[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_BASELINE_BLOCK_LEGACY_AUTHENTICATION_ENABLED] = src.BaselineBlockLegacyAuthenticationEnabled.ToString(CultureInfo.InvariantCulture);
			settings[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_BASELINE_SPAM_FILTERING_ENABLED] = src.BaselineSpamFilteringEnabled.ToString(CultureInfo.InvariantCulture);
			settings[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_BASELINE_UNIFIED_AUDIT_LOG_ENABLED] = src.BaselineUnifiedAuditLogEnabled.ToString(CultureInfo.InvariantCulture);
			settings[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_BASELINE_UNIFIED_AUDIT_LOG_MINIMUM_DAYS] = src.BaselineUnifiedAuditLogMinimumDays.ToString(CultureInfo.InvariantCulture);
			// The consent setting is stored as the integer value of its enum.
			settings[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_BASELINE_USER_CONSENT_SETTINGS] = ((int)src.BaselineUserConsentSettings).ToString();
			settings[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_BASELINE_STANDARD_PROTECTION_ENABLED] = src.BaselineStandardProtectionEnabled.ToString(CultureInfo.InvariantCulture);
			// Peers are joined with commas to match the split on read, so [12, 5, 9] becomes
			// "12,5,9". A null array is stored as "", which reads back as an empty array.
			settings[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_AZURE_CONSENT_APPROVER_PEERS] = string.Join(',', src.ConsentApproverPeers ?? Array.Empty<int>());
			// The contact email is trimmed before storing. A null value stays null.
			settings[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_AZURE_CONSENT_APPROVER_CONTACT] = src.ConsentApproverContactEmail?.Trim();
			// Any integer is stored as it is, including 0 or a negative number. On read, anything
			// not greater than zero becomes the default.
			settings[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_AZURE_CONSENT_RESEND_AFTER_DAYS] = src.ConsentApprovalResendAfterDays.ToString(CultureInfo.InvariantCulture);
			settings[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_DEFAULT_DMARC_RECORD_VALUE] = src.DefaultDmarcRecordValue?.Trim();
			settings[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_ENFORCE_MFA_FOR_ENTRA_ID_FREE_USERS] = src.EnforceMfaForEntraIdFreeUsers.ToString(CultureInfo.InvariantCulture);
			settings[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_INCLUDE_ENTRA_ID_FREE_USERS_IN_MFA_CONDITIONAL_ACCESS] = src.IncludeEntraIdFreeUsersInMfaConditionalAccess.ToString(CultureInfo.InvariantCulture);
			settings[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_ENFORCE_MFA_FOR_ENTRA_ID_GUEST_USERS] = src.EnforceMfaForEntraIdGuestUsers.ToString(CultureInfo.InvariantCulture);
			// The JSON and the policy name below are stored exactly as given, without trimming.
			settings[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_SENSITIVITY_LABELS_DEFINITIONS_JSON] = src.SensitivityLabelsDefinitionsJson;
			settings[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_SENSITIVITY_LABEL_POLICY_NAME] = src.SensitivityLabelPolicyName;
			settings[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_SENSITIVITY_LABEL_COMPLIANCE_CHECK_ENABLED] = src.SensitivityLabelComplianceCheckEnabled.ToString(CultureInfo.InvariantCulture);
			// The prompt is passed to PromptOrBlank together with its default constant. This
			// matches the read side, which substitutes the default for blank stored text.
			settings[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_AI_CUSTOMER_POSTURE_ANALYSIS_PROMPT] = PromptOrBlank(src.AiCustomerPostureAnalysisPrompt, EsBase.Users.UserSettings.SecurityCompliancePolicy_AiCustomerPostureAnalysisPrompt_DefaultValue);
			settings[EsBase.Users.UserSettings.SECURITY_COMPLIANCE_POLICY_AI_GLOBAL_PORTFOLIO_SUMMARY_PROMPT] = PromptOrBlank(src.AiGlobalPortfolioSummaryPrompt, EsBase.Users.UserSettings.SecurityCompliancePolicy_AiGlobalPortfolioSummaryPrompt_DefaultValue);
			return settings;
		}

		if (source == null)
			return null;

		// Construct must run before the fill, because the fill writes into the object that
		// Construct returns.
		var target = Construct(source);
		FillUserSettingsTypeCore(source, target);
		return target;
	}

	/// <summary>
	/// Mapperly generates this mapping from UserSettings. Every target property listed here is
	/// excluded, so none of those anti-malware fields is set by the generated code, and only the
	/// remaining properties are filled.
	/// </summary>
	[MapperIgnoreTarget(nameof(BaseDto.Organizations.Microsoft365.Microsoft365Security.Microsoft365SecurityAntiMalwarePolicyUi.ZapEnabled))]
	[MapperIgnoreTarget(nameof(BaseDto.Organizations.Microsoft365.Microsoft365Security.Microsoft365SecurityAntiMalwarePolicyUi.SpamThreshold))]
	[MapperIgnoreTarget(nameof(BaseDto.Organizations.Microsoft365.Microsoft365Security.Microsoft365SecurityAntiMalwarePolicyUi.HighConfidenceSpamThreshold))]
	[MapperIgnoreTarget(nameof(BaseDto.Organizations.Microsoft365.Microsoft365Security.Microsoft365SecurityAntiMalwarePolicyUi.BulkEmailRedirectToPoison))]
	[MapperIgnoreTarget(nameof(BaseDto.Organizations.Microsoft365.Microsoft365Security.Microsoft365SecurityAntiMalwarePolicyUi.BulkSpamDetectionThreshold))]
	[MapperIgnoreTarget(nameof(BaseDto.Organizations.Microsoft365.Microsoft365Security.Microsoft365SecurityAntiMalwarePolicyUi.CommonAttachmentFilterEnabled))]
	[MapperIgnoreTarget(nameof(BaseDto.Organizations.Microsoft365.Microsoft365Security.Microsoft365SecurityAntiMalwarePolicyUi.AllowedSenderDomains))]
	[MapperIgnoreTarget(nameof(BaseDto.Organizations.Microsoft365.Microsoft365Security.Microsoft365SecurityAntiMalwarePolicyUi.BccTrapRecipients))]
	[MapperIgnoreTarget(nameof(BaseDto.Organizations.Microsoft365.Microsoft365Security.Microsoft365SecurityAntiMalwarePolicyUi.PolicyName))]
	[MapperIgnoreTarget(nameof(BaseDto.Organizations.Microsoft365.Microsoft365Security.Microsoft365SecurityAntiMalwarePolicyUi.SafeLinksForEmailEnabled))]
	[MapperIgnoreTarget(nameof(BaseDto.Organizations.Microsoft365.Microsoft365Security.Microsoft365SecurityAntiMalwarePolicyUi.SafeLinksForTeamsEnabled))]
	[MapperIgnoreTarget(nameof(BaseDto.Organizations.Microsoft365.Microsoft365Security.Microsoft365SecurityAntiMalwarePolicyUi.SafeLinksForOfficeEnabled))]
	[MapperIgnoreTarget(nameof(BaseDto.Organizations.Microsoft365.Microsoft365Security.Microsoft365SecurityAntiMalwarePolicyUi.TrackClicks))]
	[MapperIgnoreTarget(nameof(BaseDto.Organizations.Microsoft365.Microsoft365Security.Microsoft365SecurityAntiMalwarePolicyUi.AllowClickThrough))]
	[MapperIgnoreTarget(nameof(BaseDto.Organizations.Microsoft365.Microsoft365Security.Microsoft365SecurityAntiMalwarePolicyUi.EnableForInternalSenders))]
	[MapperIgnoreTarget(nameof(BaseDto.Organizations.Microsoft365.Microsoft365Security.Microsoft365SecurityAntiMalwarePolicyUi.ScanUrls))]
	[MapperIgnoreTarget(nameof(BaseDto.Organizations.Microsoft365.Microsoft365Security.Microsoft365SecurityAntiMalwarePolicyUi.EnableSafeLinksForClients))]
	[MapperIgnoreTarget(nameof(BaseDto.Organizations.Microsoft365.Microsoft365Security.Microsoft365SecurityAntiMalwarePolicyUi.SpamQuarantineTag))]
	[MapperIgnoreTarget(nameof(BaseDto.Organizations.Microsoft365.Microsoft365Security.Microsoft365SecurityAntiMalwarePolicyUi.HighConfidenceSpamQuarantineTag))]
	[MapperIgnoreTarget(nameof(BaseDto.Organizations.Microsoft365.Microsoft365Security.Microsoft365SecurityAntiMalwarePolicyUi.BulkQuarantineTag))]
	[MapperIgnoreTarget(nameof(BaseDto.Organizations.Microsoft365.Microsoft365Security.Microsoft365SecurityAntiMalwarePolicyUi.SpamAction))]
	[MapperIgnoreTarget(nameof(BaseDto.Organizations.Microsoft365.Microsoft365Security.Microsoft365SecurityAntiMalwarePolicyUi.HighConfidenceSpamAction))]
	[MapperIgnoreTarget(nameof(BaseDto.Organizations.Microsoft365.Microsoft365Security.Microsoft365SecurityAntiMalwarePolicyUi.HighConfidencePhishAction))]
	[MapperIgnoreTarget(nameof(BaseDto.Organizations.Microsoft365.Microsoft365Security.Microsoft365SecurityAntiMalwarePolicyUi.PhishSpamAction))]
	[MapperIgnoreTarget(nameof(BaseDto.Organizations.Microsoft365.Microsoft365Security.Microsoft365SecurityAntiMalwarePolicyUi.BulkSpamAction))]
	[MapperIgnoreTarget(nameof(BaseDto.Organizations.Microsoft365.Microsoft365Security.Microsoft365SecurityAntiMalwarePolicyUi.QuarantineRetentionDays))]
	[MapperIgnoreTarget(nameof(BaseDto.Organizations.Microsoft365.Microsoft365Security.Microsoft365SecurityAntiMalwarePolicyUi.Enabled))]
	[MapperIgnoreTarget(nameof(BaseDto.Organizations.Microsoft365.Microsoft365Security.Microsoft365SecurityAntiMalwarePolicyUi.EnableFileFilter))]
	[MapperIgnoreTarget(nameof(BaseDto.Organizations.Microsoft365.Microsoft365Security.Microsoft365SecurityAntiMalwarePolicyUi.EnableSpamRedirect))]
	[MapperIgnoreTarget(nameof(BaseDto.Organizations.Microsoft365.Microsoft365Security.Microsoft365SecurityAntiMalwarePolicyUi.BlockedFileTypes))]
	[MapperIgnoreTarget(nameof(BaseDto.Organizations.Microsoft365.Microsoft365Security.Microsoft365SecurityAntiMalwarePolicyUi.RedirectSpamAddresses))]
	private static partial BaseDto.Organizations.Microsoft365.Microsoft365Security.Microsoft365SecurityAntiMalwarePolicyUi ToMicrosoft365SecurityAntiMalwarePolicyUiCore(EsBase.Users.UserSettings source);
}
