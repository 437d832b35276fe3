/*
 * Converts the portal's global Exchange Online security policy model into a flat UserSettings
 * key/value bag, with every value stored as a string. ToUserSettings returns null for null input.
 * Otherwise it has the local Construct function fill a new UserSettings, then hands that same
 * instance to the FillUserSettingsTypeCore hook before returning it. Inside Construct, flags
 * become "True"/"False", enum members become their integer text, lists become JSON arrays, and
 * free text is trimmed. The anti-malware, anti-phish and anti-spam blocks are each written only
 * when that sub-policy is non-null, so their keys are left absent otherwise.
 */
using System.Linq;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.ExchangePolicies;
using TalleRex.EnterpriseServer.Base.Users;
using Newtonsoft.Json;

namespace TalleRex.Core.WebPortal.Server.Mapper;

/// <summary>
/// Represents the general mapper class.
/// </summary>
public static partial class WebMapper
{
    /// <summary>
    /// Because this partial method carries an access modifier, C# requires an implementing
    /// declaration for it. ToUserSettings calls it only after Construct returns, so it receives a
    /// fully populated instance and anything it writes lands on top of the generated entries.
    /// </summary>
    private static partial void FillUserSettingsTypeCore(GlobalExchangeOnlineSecurityPolicyUi source, UserSettings target);

    #region Exchange Policies

    /// <summary>
    /// Maps the UI policy to storage settings. Only a null source yields null. Any non-null source
    /// yields a settings object that at least holds the Safe Links key, even when all three
    /// sub-policies are null.
    /// </summary>
    public static UserSettings ToUserSettings(GlobalExchangeOnlineSecurityPolicyUi source)
    {
        if (source == null)
        {
            return null;
        }

        // The order matters: Construct must finish before the hook runs. Otherwise the hook would
        // see an empty object, and Construct's writes could replace whatever the hook set.
        var settings = Construct(source);
        FillUserSettingsTypeCore(source, settings);
        return settings;

        // As a static local function it cannot capture the enclosing method's locals, which is why
        // it takes the source as src. The culture used below therefore resolves to a static member
        // of WebMapper rather than a local.
        static UserSettings Construct(GlobalExchangeOnlineSecurityPolicyUi src)
        {
            var e = new UserSettings();
            // Blank or whitespace-only Url entries are dropped, the rest are reduced to their Url
            // strings, and duplicates are removed with the default case-sensitive string
            // comparison. Example: entries "a.com", "  ", "a.com", "A.com" serialize to
            // ["a.com","A.com"]. A null collection is written as "[]". This key is written no
            // matter which sub-policies are present.
            e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_SAFE_LINKS_DO_NOT_REWRITE_URLS] = JsonConvert.SerializeObject(
                src.SafeLinksDoNotRewriteUrls != null
                    ? src.SafeLinksDoNotRewriteUrls.Where(x => !string.IsNullOrWhiteSpace(x.Url)).Select(x => x.Url).Distinct().ToList()
                    : new System.Collections.Generic.List<string>());

            // With a null AntiMalwarePolicy none of these keys are set. Readers of the settings
            // then find them missing rather than holding false or zero defaults.
            if (src.AntiMalwarePolicy != null)
            {
                // bool.ToString(IFormatProvider) ignores the provider, so every flag written this
                // way is stored as exactly "True" or "False".
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_ZAP_ENABLED] = src.AntiMalwarePolicy.ZapEnabled.ToString(culture);
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_ENABLE_FILE_FILTER] = src.AntiMalwarePolicy.EnableFileFilter.ToString(culture);
                // Unlike the Safe Links list, file types are serialized as given, with no blank
                // filtering or de-duplication. Only a null list is replaced, and it becomes "[]".
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_FILE_TYPES] = JsonConvert.SerializeObject(src.AntiMalwarePolicy.FileTypes ?? new System.Collections.Generic.List<string>());
                // Enums are stored by numeric value, so a member with value 2 is written as "2".
                // Renumbering the enum would silently change the meaning of settings that are
                // already stored.
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_FILE_TYPE_ACTION] = ((int)src.AntiMalwarePolicy.FileTypeAction).ToString();
                // The quarantine tag is written with its own parameterless ToString, not with the
                // integer-cast pattern used for the action enums.
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_QUARANTINE_TAG] = src.AntiMalwarePolicy.QuarantineTag.ToString();
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_ENABLE_INTERNAL_SENDER_ADMIN_NOTIFICATIONS] = src.AntiMalwarePolicy.EnableInternalSenderAdminNotifications.ToString(culture);
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_INTERNAL_SENDER_ADMIN_ADDRESS] = src.AntiMalwarePolicy.InternalSenderAdminAddress?.Trim();
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_ENABLE_EXTERNAL_SENDER_ADMIN_NOTIFICATIONS] = src.AntiMalwarePolicy.EnableExternalSenderAdminNotifications.ToString(culture);
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_EXTERNAL_SENDER_ADMIN_ADDRESS] = src.AntiMalwarePolicy.ExternalSenderAdminAddress?.Trim();
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_CUSTOM_NOTIFICATIONS] = src.AntiMalwarePolicy.CustomNotifications.ToString(culture);
                // The custom notification texts use the same trimming rule. Leading and trailing
                // whitespace in subjects and bodies is therefore lost, while inner line breaks are
                // kept.
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_CUSTOM_FROM_NAME] = src.AntiMalwarePolicy.CustomFromName?.Trim();
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_CUSTOM_FROM_ADDRESS] = src.AntiMalwarePolicy.CustomFromAddress?.Trim();
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_CUSTOM_INTERNAL_SUBJECT] = src.AntiMalwarePolicy.CustomInternalSubject?.Trim();
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_CUSTOM_INTERNAL_BODY] = src.AntiMalwarePolicy.CustomInternalBody?.Trim();
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_CUSTOM_EXTERNAL_SUBJECT] = src.AntiMalwarePolicy.CustomExternalSubject?.Trim();
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_CUSTOM_EXTERNAL_BODY] = src.AntiMalwarePolicy.CustomExternalBody?.Trim();
            }

            // The same presence rule as for anti-malware applies: a null AntiPhishPolicy leaves
            // every anti-phish key unset.
            if (src.AntiPhishPolicy != null)
            {
                // Threshold level and every action value below are stored as integer text through
                // an explicit (int) cast, the same as the anti-malware file type action.
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_PHISH_THRESHOLD_LEVEL] = ((int)src.AntiPhishPolicy.PhishThresholdLevel).ToString();
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_AUTHENTICATION_FAIL_ACTION] = ((int)src.AntiPhishPolicy.AuthenticationFailAction).ToString();
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_DMARC_QUARANTINE_ACTION] = ((int)src.AntiPhishPolicy.DmarcQuarantineAction).ToString();
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_DMARC_REJECT_ACTION] = ((int)src.AntiPhishPolicy.DmarcRejectAction).ToString();
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_IMPERSONATION_PROTECTION_STATE] = ((int)src.AntiPhishPolicy.ImpersonationProtectionState).ToString();
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_MAILBOX_INTELLIGENCE_PROTECTION_ACTION] = ((int)src.AntiPhishPolicy.MailboxIntelligenceProtectionAction).ToString();
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_TARGETED_DOMAIN_PROTECTION_ACTION] = ((int)src.AntiPhishPolicy.TargetedDomainProtectionAction).ToString();
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_TARGETED_USER_PROTECTION_ACTION] = ((int)src.AntiPhishPolicy.TargetedUserProtectionAction).ToString();
                // The anti-phish quarantine tags follow the anti-malware tag: each is written with
                // its parameterless ToString rather than as an integer.
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_MAILBOX_INTELLIGENCE_QUARANTINE_TAG] = src.AntiPhishPolicy.MailboxIntelligenceQuarantineTag.ToString();
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_SPOOF_QUARANTINE_TAG] = src.AntiPhishPolicy.SpoofQuarantineTag.ToString();
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_TARGETED_DOMAIN_QUARANTINE_TAG] = src.AntiPhishPolicy.TargetedDomainQuarantineTag.ToString();
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_TARGETED_USER_QUARANTINE_TAG] = src.AntiPhishPolicy.TargetedUserQuarantineTag.ToString();
                // Each anti-phish toggle goes through ToString(culture), so it lands as "True" or
                // "False" like the anti-malware flags.
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_ENABLE_FIRST_CONTACT_SAFETY_TIPS] = src.AntiPhishPolicy.EnableFirstContactSafetyTips.ToString(culture);
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_ENABLE_MAILBOX_INTELLIGENCE] = src.AntiPhishPolicy.EnableMailboxIntelligence.ToString(culture);
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_ENABLE_MAILBOX_INTELLIGENCE_PROTECTION] = src.AntiPhishPolicy.EnableMailboxIntelligenceProtection.ToString(culture);
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_ENABLE_ORGANIZATION_DOMAINS_PROTECTION] = src.AntiPhishPolicy.EnableOrganizationDomainsProtection.ToString(culture);
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_ENABLE_SIMILAR_DOMAINS_SAFETY_TIPS] = src.AntiPhishPolicy.EnableSimilarDomainsSafetyTips.ToString(culture);
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_ENABLE_SIMILAR_USERS_SAFETY_TIPS] = src.AntiPhishPolicy.EnableSimilarUsersSafetyTips.ToString(culture);
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_ENABLE_SPOOF_INTELLIGENCE] = src.AntiPhishPolicy.EnableSpoofIntelligence.ToString(culture);
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_ENABLE_TARGETED_DOMAINS_PROTECTION] = src.AntiPhishPolicy.EnableTargetedDomainsProtection.ToString(culture);
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_ENABLE_TARGETED_USER_PROTECTION] = src.AntiPhishPolicy.EnableTargetedUserProtection.ToString(culture);
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_ENABLE_UNAUTHENTICATED_SENDER] = src.AntiPhishPolicy.EnableUnauthenticatedSender.ToString(culture);
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_ENABLE_UNUSUAL_CHARACTERS_SAFETY_TIPS] = src.AntiPhishPolicy.EnableUnusualCharactersSafetyTips.ToString(culture);
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_ENABLE_VIA_TAG] = src.AntiPhishPolicy.EnableViaTag.ToString(culture);
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_HONOR_DMARC_POLICY] = src.AntiPhishPolicy.HonorDmarcPolicy.ToString(culture);
            }

            // A null AntiSpamPolicy skips the whole block, so none of the spam keys below are
            // written.
            if (src.AntiSpamPolicy != null)
            {
                // Bulk threshold and retention period are written with plain ToString and no
                // culture argument, unlike the flags, which pass culture.
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_BULK_THRESHOLD] = src.AntiSpamPolicy.BulkThreshold.ToString();
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_QUARANTINE_RETENTION_PERIOD] = src.AntiSpamPolicy.QuarantineRetentionPeriod.ToString();
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_SPAM_ZAP_ENABLED] = src.AntiSpamPolicy.SpamZapEnabled.ToString(culture);
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_PHISH_ZAP_ENABLED] = src.AntiSpamPolicy.PhishZapEnabled.ToString(culture);
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_INLINE_SAFETY_TIPS_ENABLED] = src.AntiSpamPolicy.InlineSafetyTipsEnabled.ToString(culture);
                // Each spam verdict action is stored as its enum's integer value. Decoding it
                // relies on the same enum numbering staying in place.
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_SPAM_ACTION] = ((int)src.AntiSpamPolicy.SpamAction).ToString();
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_HIGH_CONFIDENCE_SPAM_ACTION] = ((int)src.AntiSpamPolicy.HighConfidenceSpamAction).ToString();
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_PHISH_SPAM_ACTION] = ((int)src.AntiSpamPolicy.PhishSpamAction).ToString();
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_BULK_SPAM_ACTION] = ((int)src.AntiSpamPolicy.BulkSpamAction).ToString();
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_HIGH_CONFIDENCE_PHISH_ACTION] = ((int)src.AntiSpamPolicy.HighConfidencePhishAction).ToString();
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_TEST_MODE_ACTION] = ((int)src.AntiSpamPolicy.TestModeAction).ToString();
                // X-header, subject and redirect values are trimmed as whole strings. A
                // multi-recipient RedirectToRecipients value is not split or normalized per
                // address.
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_ADD_X_HEADER_VALUE] = src.AntiSpamPolicy.AddXHeaderValue?.Trim();
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_MODIFY_SUBJECT_VALUE] = src.AntiSpamPolicy.ModifySubjectValue?.Trim();
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_REDIRECT_TO_RECIPIENTS] = src.AntiSpamPolicy.RedirectToRecipients?.Trim();
                // Each spam quarantine tag uses its type's parameterless ToString, as in the other
                // two blocks.
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_SPAM_QUARANTINE_TAG] = src.AntiSpamPolicy.SpamQuarantineTag.ToString();
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_HIGH_CONFIDENCE_SPAM_QUARANTINE_TAG] = src.AntiSpamPolicy.HighConfidenceSpamQuarantineTag.ToString();
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_PHISH_QUARANTINE_TAG] = src.AntiSpamPolicy.PhishQuarantineTag.ToString();
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_HIGH_CONFIDENCE_PHISH_QUARANTINE_TAG] = src.AntiSpamPolicy.HighConfidencePhishQuarantineTag.ToString();
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_BULK_QUARANTINE_TAG] = src.AntiSpamPolicy.BulkQuarantineTag.ToString();
                // The increase-score and mark-as-spam options are enums as well, so each is stored
                // as its integer value, for example a member with value 1 becomes "1".
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_INCREASE_SCORE_WITH_BIZ_OR_INFO_URLS] = ((int)src.AntiSpamPolicy.IncreaseScoreWithBizOrInfoUrls).ToString();
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_INCREASE_SCORE_WITH_IMAGE_LINKS] = ((int)src.AntiSpamPolicy.IncreaseScoreWithImageLinks).ToString();
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_INCREASE_SCORE_WITH_NUMERIC_IPS] = ((int)src.AntiSpamPolicy.IncreaseScoreWithNumericIps).ToString();
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_INCREASE_SCORE_WITH_REDIRECT_TO_OTHER_PORT] = ((int)src.AntiSpamPolicy.IncreaseScoreWithRedirectToOtherPort).ToString();
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_MARK_AS_SPAM_BULK_MAIL] = ((int)src.AntiSpamPolicy.MarkAsSpamBulkMail).ToString();
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_MARK_AS_SPAM_EMBED_TAGS_IN_HTML] = ((int)src.AntiSpamPolicy.MarkAsSpamEmbedTagsInHtml).ToString();
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_MARK_AS_SPAM_EMPTY_MESSAGES] = ((int)src.AntiSpamPolicy.MarkAsSpamEmptyMessages).ToString();
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_MARK_AS_SPAM_FORM_TAGS_IN_HTML] = ((int)src.AntiSpamPolicy.MarkAsSpamFormTagsInHtml).ToString();
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_MARK_AS_SPAM_FRAMES_IN_HTML] = ((int)src.AntiSpamPolicy.MarkAsSpamFramesInHtml).ToString();
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_MARK_AS_SPAM_FROM_ADDRESS_AUTH_FAIL] = ((int)src.AntiSpamPolicy.MarkAsSpamFromAddressAuthFail).ToString();
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_MARK_AS_SPAM_JAVA_SCRIPT_IN_HTML] = ((int)src.AntiSpamPolicy.MarkAsSpamJavaScriptInHtml).ToString();
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_MARK_AS_SPAM_NDR_BACKSCATTER] = ((int)src.AntiSpamPolicy.MarkAsSpamNdrBackscatter).ToString();
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_MARK_AS_SPAM_OBJECT_TAGS_IN_HTML] = ((int)src.AntiSpamPolicy.MarkAsSpamObjectTagsInHtml).ToString();
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_MARK_AS_SPAM_SENSITIVE_WORD_LIST] = ((int)src.AntiSpamPolicy.MarkAsSpamSensitiveWordList).ToString();
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_MARK_AS_SPAM_SPF_RECORD_HARD_FAIL] = ((int)src.AntiSpamPolicy.MarkAsSpamSpfRecordHardFail).ToString();
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_MARK_AS_SPAM_WEB_BUGS_IN_HTML] = ((int)src.AntiSpamPolicy.MarkAsSpamWebBugsInHtml).ToString();
                // The BCC recipient text gets the same null-preserving Trim as the other free-text
                // fields.
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_TEST_MODE_BCC_TO_RECIPIENTS] = src.AntiSpamPolicy.TestModeBccToRecipients?.Trim();
                // These two toggles use parameterless ToString instead of the culture overload.
                // For a bool this still yields "True" or "False", matching the other flags.
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_ENABLE_LANGUAGE_BLOCK_LIST] = src.AntiSpamPolicy.EnableLanguageBlockList.ToString();
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_ENABLE_REGION_BLOCK_LIST] = src.AntiSpamPolicy.EnableRegionBlockList.ToString();
                // A null block list serializes as "[]" through Array.Empty. Present lists are
                // written as given, without filtering or de-duplication.
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_LANGUAGE_BLOCK_LIST] = JsonConvert.SerializeObject(src.AntiSpamPolicy.LanguageBlockList ?? System.Array.Empty<string>());
                e[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_REGION_BLOCK_LIST] = JsonConvert.SerializeObject(src.AntiSpamPolicy.RegionBlockList ?? System.Array.Empty<string>());
            }

            // The returned object holds the Safe Links key plus keys only for the sub-policies
            // that were non-null. Callers still receive it only after the hook has run on it.
            return e;
        }
    }

    /// <summary>
    /// Declares the mapping from stored UserSettings back to an ExchangePolicyUi. Its access
    /// modifier means the partial-method rules require an implementing declaration for it as well.
    /// </summary>
    private static partial ExchangePolicyUi ToExchangePolicyUiCore(UserSettings source);

    #endregion
}
