using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;
using TalleRex.EnterpriseServer.Base.Users;
using Newtonsoft.Json;
// Partial class to add custom mapping methods
namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {
        #region Microsoft365SecurityAntiMalwarePolicyUi
        /// <summary>
        /// Maps UserSettings (Source/Entity 1) to Microsoft365SecurityAntiMalwarePolicyUi (Destination/Entity 2)
        /// </summary>
        public static Microsoft365SecurityAntiMalwarePolicyUi? ToMicrosoft365SecurityAntiMalwarePolicyUi(UserSettings? source)
        {
            // A null settings object yields a null model, not one filled with defaults.
            if (source == null)
            {
                return null;
            }

            // The properties assigned below come after this call, so their values replace anything
            // it set for the same members.
            var target = ToMicrosoft365SecurityAntiMalwarePolicyUiCore(source);
            // bool.TryParse accepts "true" or "false" in any case, with surrounding whitespace; a
            // missing, empty or other value maps to false, so an unset flag shows as off.
            target.ZapEnabled = Safe(() => bool.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_ZAP_ENABLED], out var zapResult) && zapResult);
            target.EnableFileFilter = Safe(() => bool.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_ENABLE_FILE_FILTER], out var fileFilterResult) && fileFilterResult);
            target.FileTypes = Safe(() =>
            {
                var fileTypesJson = source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_FILE_TYPES];
                // The stored value is a JSON array of strings, such as ["exe","dll"]. Blank text
                // skips the deserializer, and the JSON literal null becomes an empty list, so
                // FileTypes is not left null by either. Malformed JSON throws from
                // DeserializeObject, and this lambda does not catch it itself.
                return string.IsNullOrWhiteSpace(fileTypesJson)
                    ? new List<string>()
                    : JsonConvert.DeserializeObject<List<string>>(fileTypesJson) ?? new List<string>();
            });
            // The action is stored as its integer value, not its name; text that is not an integer
            // falls back to RejectMessage.
            target.FileTypeAction = Safe(() => int.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_FILE_TYPE_ACTION], out var actionResult) ? (Microsoft365SecurityAntiMalwarePolicyFileTypeActionUi)actionResult : Microsoft365SecurityAntiMalwarePolicyFileTypeActionUi.RejectMessage);
            // Enum.TryParse accepts either a member name or its numeric text, case-sensitively;
            // anything else falls back to DefaultFullAccess.
            target.QuarantineTag = Safe(() => Enum.TryParse<Microsoft365SecurityQuarantineTagUi>(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_QUARANTINE_TAG], out var tagResult) ? tagResult : Microsoft365SecurityQuarantineTagUi.DefaultFullAccess);
            target.EnableInternalSenderAdminNotifications = Safe(() => bool.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_ENABLE_INTERNAL_SENDER_ADMIN_NOTIFICATIONS], out var internalResult) && internalResult);
            // A null address becomes an empty string, so the model never holds null here.
            target.InternalSenderAdminAddress = Safe(() => source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_INTERNAL_SENDER_ADMIN_ADDRESS] ?? string.Empty);
            target.EnableExternalSenderAdminNotifications = Safe(() => bool.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_ENABLE_EXTERNAL_SENDER_ADMIN_NOTIFICATIONS], out var externalResult) && externalResult);
            target.ExternalSenderAdminAddress = Safe(() => source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_EXTERNAL_SENDER_ADMIN_ADDRESS] ?? string.Empty);
            target.CustomNotifications = Safe(() => bool.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_CUSTOM_NOTIFICATIONS], out var customResult) && customResult);
            target.CustomFromName = Safe(() => source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_CUSTOM_FROM_NAME] ?? string.Empty);
            target.CustomFromAddress = Safe(() => source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_CUSTOM_FROM_ADDRESS] ?? string.Empty);
            target.CustomInternalSubject = Safe(() => source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_CUSTOM_INTERNAL_SUBJECT] ?? string.Empty);
            target.CustomInternalBody = Safe(() => source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_CUSTOM_INTERNAL_BODY] ?? string.Empty);
            target.CustomExternalSubject = Safe(() => source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_CUSTOM_EXTERNAL_SUBJECT] ?? string.Empty);
            target.CustomExternalBody = Safe(() => source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_CUSTOM_EXTERNAL_BODY] ?? string.Empty);
            return target;
        }
        #endregion

        #region Microsoft365SecurityAntiPhishPolicyUi
        /// <summary>
        /// Maps UserSettings (Source/Entity 1) to Microsoft365SecurityAntiPhishPolicyUi (Destination/Entity 2)
        /// </summary>
        public static Microsoft365SecurityAntiPhishPolicyUi? ToMicrosoft365SecurityAntiPhishPolicyUi(UserSettings? source)
        {
            // A null settings object yields a null model, not one filled with defaults.
            if (source == null)
            {
                return null;
            }

            // The properties assigned below come after this call, so their values replace anything
            // it set for the same members.
            var target = ToMicrosoft365SecurityAntiPhishPolicyUiCore(source);
            // Only integers that name a defined threshold level are kept; for example "99" or
            // "high" both give Aggressive.
            target.PhishThresholdLevel = Safe(() => int.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_PHISH_THRESHOLD_LEVEL], out var thresholdResult) && Enum.IsDefined(typeof(Microsoft365SecurityAntiPhishThresholdLevelUi), thresholdResult) ? (Microsoft365SecurityAntiPhishThresholdLevelUi)thresholdResult : Microsoft365SecurityAntiPhishThresholdLevelUi.Aggressive);
            // These actions are stored as integers. Text that is not an integer takes that field's
            // default, which differs per field: MoveToJmf here and for targeted users, Automatic
            // for impersonation state, and Quarantine for the rest.
            target.AuthenticationFailAction = Safe(() => int.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_AUTHENTICATION_FAIL_ACTION], out var authResult) ? (Microsoft365SecurityAntiPhishAuthenticationFailActionUi)authResult : Microsoft365SecurityAntiPhishAuthenticationFailActionUi.MoveToJmf);
            target.DmarcQuarantineAction = Safe(() => int.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_DMARC_QUARANTINE_ACTION], out var dmarcQuarantineResult) ? (Microsoft365SecurityAntiPhishDmarcQuarantineActionUi)dmarcQuarantineResult : Microsoft365SecurityAntiPhishDmarcQuarantineActionUi.Quarantine);
            target.DmarcRejectAction = Safe(() => int.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_DMARC_REJECT_ACTION], out var dmarcRejectResult) ? (Microsoft365SecurityAntiPhishDmarcRejectActionUi)dmarcRejectResult : Microsoft365SecurityAntiPhishDmarcRejectActionUi.Quarantine);
            target.ImpersonationProtectionState = Safe(() => int.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_IMPERSONATION_PROTECTION_STATE], out var impersonationResult) ? (Microsoft365SecurityAntiPhishImpersonationProtectionStateUi)impersonationResult : Microsoft365SecurityAntiPhishImpersonationProtectionStateUi.Automatic);
            target.MailboxIntelligenceProtectionAction = Safe(() => int.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_MAILBOX_INTELLIGENCE_PROTECTION_ACTION], out var mailboxIntelligenceResult) ? (Microsoft365SecurityAntiPhishMailboxIntelligenceProtectionActionUi)mailboxIntelligenceResult : Microsoft365SecurityAntiPhishMailboxIntelligenceProtectionActionUi.Quarantine);
            target.TargetedDomainProtectionAction = Safe(() => int.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_TARGETED_DOMAIN_PROTECTION_ACTION], out var targetedDomainResult) ? (Microsoft365SecurityAntiPhishTargetedDomainProtectionActionUi)targetedDomainResult : Microsoft365SecurityAntiPhishTargetedDomainProtectionActionUi.Quarantine);
            target.TargetedUserProtectionAction = Safe(() => int.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_TARGETED_USER_PROTECTION_ACTION], out var targetedUserResult) ? (Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi)targetedUserResult : Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi.MoveToJmf);
            // Unlike the anti-malware tag, which falls back to DefaultFullAccess, these four tags
            // fall back to the enum's zero value when the text is neither a member name nor
            // numeric text.
            target.MailboxIntelligenceQuarantineTag = Safe(() => Enum.TryParse<Microsoft365SecurityQuarantineTagUi>(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_MAILBOX_INTELLIGENCE_QUARANTINE_TAG], out var tagResult) ? tagResult : default(Microsoft365SecurityQuarantineTagUi));
            target.SpoofQuarantineTag = Safe(() => Enum.TryParse<Microsoft365SecurityQuarantineTagUi>(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_SPOOF_QUARANTINE_TAG], out var tagResult) ? tagResult : default(Microsoft365SecurityQuarantineTagUi));
            target.TargetedDomainQuarantineTag = Safe(() => Enum.TryParse<Microsoft365SecurityQuarantineTagUi>(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_TARGETED_DOMAIN_QUARANTINE_TAG], out var tagResult) ? tagResult : default(Microsoft365SecurityQuarantineTagUi));
            target.TargetedUserQuarantineTag = Safe(() => Enum.TryParse<Microsoft365SecurityQuarantineTagUi>(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_TARGETED_USER_QUARANTINE_TAG], out var tagResult) ? tagResult : default(Microsoft365SecurityQuarantineTagUi));
            // Every flag from here on is false when its setting is missing or is not "true" or
            // "false".
            target.EnableFirstContactSafetyTips = Safe(() => bool.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_ENABLE_FIRST_CONTACT_SAFETY_TIPS], out var first) && first);
            target.EnableMailboxIntelligence = Safe(() => bool.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_ENABLE_MAILBOX_INTELLIGENCE], out var mailbox) && mailbox);
            target.EnableMailboxIntelligenceProtection = Safe(() => bool.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_ENABLE_MAILBOX_INTELLIGENCE_PROTECTION], out var mailboxProtect) && mailboxProtect);
            target.EnableOrganizationDomainsProtection = Safe(() => bool.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_ENABLE_ORGANIZATION_DOMAINS_PROTECTION], out var orgProtect) && orgProtect);
            target.EnableSimilarDomainsSafetyTips = Safe(() => bool.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_ENABLE_SIMILAR_DOMAINS_SAFETY_TIPS], out var simDom) && simDom);
            target.EnableSimilarUsersSafetyTips = Safe(() => bool.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_ENABLE_SIMILAR_USERS_SAFETY_TIPS], out var simUser) && simUser);
            target.EnableSpoofIntelligence = Safe(() => bool.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_ENABLE_SPOOF_INTELLIGENCE], out var spoofInt) && spoofInt);
            target.EnableTargetedDomainsProtection = Safe(() => bool.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_ENABLE_TARGETED_DOMAINS_PROTECTION], out var targetedDom) && targetedDom);
            target.EnableTargetedUserProtection = Safe(() => bool.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_ENABLE_TARGETED_USER_PROTECTION], out var targetedUser) && targetedUser);
            target.EnableUnauthenticatedSender = Safe(() => bool.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_ENABLE_UNAUTHENTICATED_SENDER], out var unauth) && unauth);
            target.EnableUnusualCharactersSafetyTips = Safe(() => bool.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_ENABLE_UNUSUAL_CHARACTERS_SAFETY_TIPS], out var unusual) && unusual);
            target.EnableViaTag = Safe(() => bool.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_ENABLE_VIA_TAG], out var via) && via);
            target.HonorDmarcPolicy = Safe(() => bool.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_HONOR_DMARC_POLICY], out var honor) && honor);
            return target;
        }
        #endregion
    }
}
