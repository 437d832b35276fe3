/*
 * Turns the flat, string-valued anti-spam settings held in a UserSettings object into the policy
 * model the portal UI shows. The single method starts from the object returned by
 * ToMicrosoft365SecurityAntiSpamPolicyUiCore. It then overwrites each anti-spam property with a
 * value read by key from source, parsed, and passed through Safe. Numbers, booleans, actions and
 * filtering options are parsed from text with a fixed fallback whenever parsing fails, so odd
 * stored text yields a default instead of a TryParse failure. Block lists are read as JSON arrays,
 * quarantine tags as enum names, and four free-text values are passed through as read.
 */
using System;
using TalleRex.EnterpriseServer.Base.Users;
using DtoM365 = TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {
        /// <summary>
        /// Every assignment below reads only from source and writes a different property of result,
        /// so each field's parsing and fallback can be changed without touching the others.
        /// </summary>
        public static DtoM365.Microsoft365SecurityAntiSpamPolicyUi ToMicrosoft365SecurityAntiSpamPolicyUi(UserSettings source)
        {
            // A null source maps to a null model, and the Core helper is not called in that case,
            // so callers must be ready for null.
            if (source is null)
            {
                return null;
            }

            // Each property assigned below replaces whatever the Core helper put there. Anything
            // the helper sets that is not reassigned here keeps the helper's value.
            var result = ToMicrosoft365SecurityAntiSpamPolicyUiCore(source);
            // int.TryParse uses the default integer style, so surrounding spaces and a leading
            // sign are accepted. For example, " 9 " gives 9 and "-3" gives -3, since there is no
            // range check. Null, empty, "7.5" or "abc" all fall back to 7.
            result.BulkThreshold = Safe(() =>
                int.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_BULK_THRESHOLD], out var value) ? value : 7);
            // Parsed the same way as the threshold, with 15 as the fallback. A stored "30" gives
            // 30 and an empty value gives 15.
            result.QuarantineRetentionPeriod = Safe(() =>
                int.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_QUARANTINE_RETENTION_PERIOD], out var value) ? value : 15);
            // The TryParse-then-value pattern yields true only for text that bool.TryParse reads
            // as true, such as "True" or "true". Text such as "false", "1", "yes", or a null or
            // empty value all give false, so false is the default for every boolean in this
            // method.
            result.SpamZapEnabled = Safe(() =>
                bool.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_SPAM_ZAP_ENABLED], out var value) && value);
            result.PhishZapEnabled = Safe(() =>
                bool.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_PHISH_ZAP_ENABLED], out var value) && value);
            result.InlineSafetyTipsEnabled = Safe(() =>
                bool.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_INLINE_SAFETY_TIPS_ENABLED], out var value) && value);
            // Actions are stored as integer text, not as member names, so "Quarantine" fails
            // int.TryParse and falls back. A parsed number must also match a declared member of
            // the enum. A number with no member, such as 99, gives MoveToJmf rather than an
            // undefined enum value.
            result.SpamAction = Safe(() =>
                int.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_SPAM_ACTION], out var value) && Enum.IsDefined(typeof(DtoM365.Microsoft365SecurityAntiSpamSpamActionUi), value)
                    ? (DtoM365.Microsoft365SecurityAntiSpamSpamActionUi)value
                    : DtoM365.Microsoft365SecurityAntiSpamSpamActionUi.MoveToJmf);
            // Uses the same rule as SpamAction, checked against this field's own enum. The
            // fallback is again MoveToJmf.
            result.HighConfidenceSpamAction = Safe(() =>
                int.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_HIGH_CONFIDENCE_SPAM_ACTION], out var value) && Enum.IsDefined(typeof(DtoM365.Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi), value)
                    ? (DtoM365.Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi)value
                    : DtoM365.Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi.MoveToJmf);
            // Also falls back to MoveToJmf, as do the spam, high-confidence spam and bulk actions.
            result.PhishSpamAction = Safe(() =>
                int.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_PHISH_SPAM_ACTION], out var value) && Enum.IsDefined(typeof(DtoM365.Microsoft365SecurityAntiSpamPhishSpamActionUi), value)
                    ? (DtoM365.Microsoft365SecurityAntiSpamPhishSpamActionUi)value
                    : DtoM365.Microsoft365SecurityAntiSpamPhishSpamActionUi.MoveToJmf);
            result.BulkSpamAction = Safe(() =>
                int.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_BULK_SPAM_ACTION], out var value) && Enum.IsDefined(typeof(DtoM365.Microsoft365SecurityAntiSpamBulkSpamActionUi), value)
                    ? (DtoM365.Microsoft365SecurityAntiSpamBulkSpamActionUi)value
                    : DtoM365.Microsoft365SecurityAntiSpamBulkSpamActionUi.MoveToJmf);
            // The fallback differs from the actions above: an unreadable or undeclared
            // high-confidence phish action becomes Quarantine.
            result.HighConfidencePhishAction = Safe(() =>
                int.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_HIGH_CONFIDENCE_PHISH_ACTION], out var value) && Enum.IsDefined(typeof(DtoM365.Microsoft365SecurityAntiSpamHighConfidencePhishActionUi), value)
                    ? (DtoM365.Microsoft365SecurityAntiSpamHighConfidencePhishActionUi)value
                    : DtoM365.Microsoft365SecurityAntiSpamHighConfidencePhishActionUi.Quarantine);
            // An unreadable or undeclared test-mode action falls back to None.
            result.TestModeAction = Safe(() =>
                int.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_TEST_MODE_ACTION], out var value) && Enum.IsDefined(typeof(DtoM365.Microsoft365SecurityAntiSpamTestModeActionUi), value)
                    ? (DtoM365.Microsoft365SecurityAntiSpamTestModeActionUi)value
                    : DtoM365.Microsoft365SecurityAntiSpamTestModeActionUi.None);
            // The four free-text settings are copied exactly as the indexer returns them, with no
            // parsing, trimming or default. Whatever is stored under these keys reaches the UI
            // unchanged.
            result.AddXHeaderValue = Safe(() => source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_ADD_X_HEADER_VALUE]);
            result.ModifySubjectValue = Safe(() => source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_MODIFY_SUBJECT_VALUE]);
            result.RedirectToRecipients = Safe(() => source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_REDIRECT_TO_RECIPIENTS]);
            result.TestModeBccToRecipients = Safe(() => source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_TEST_MODE_BCC_TO_RECIPIENTS]);
            // The two block-list switches follow the boolean rule above and are read separately
            // from the lists themselves. A switch can be true while its list is empty, and the
            // reverse.
            result.EnableLanguageBlockList = Safe(() =>
                bool.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_ENABLE_LANGUAGE_BLOCK_LIST], out var value) && value);
            result.EnableRegionBlockList = Safe(() =>
                bool.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_ENABLE_REGION_BLOCK_LIST], out var value) && value);
            // The stored value must be a JSON array of strings; for example, ["en","fr"] gives two
            // entries. A null value is replaced by "[]", so it yields an empty array instead of
            // reaching the deserializer as null. The literal JSON null yields a null array. Text
            // that is not a JSON string array makes DeserializeObject throw.
            result.LanguageBlockList = Safe(() =>
                Newtonsoft.Json.JsonConvert.DeserializeObject<string[]>(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_LANGUAGE_BLOCK_LIST] ?? "[]"));
            result.RegionBlockList = Safe(() =>
                Newtonsoft.Json.JsonConvert.DeserializeObject<string[]>(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_REGION_BLOCK_LIST] ?? "[]"));
            // Unlike the actions, quarantine tags are stored as enum member names. This
            // Enum.TryParse overload matches names case-sensitively, so a name in the wrong case
            // falls back to DefaultQuarantineTag. It also accepts numeric text, and no IsDefined
            // check follows here, so a number parses to that value whether or not a member carries
            // it.
            result.SpamQuarantineTag = Safe(() =>
                Enum.TryParse<DtoM365.Microsoft365SecurityQuarantineTagUi>(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_SPAM_QUARANTINE_TAG], out var value) ? value : DtoM365.Microsoft365SecurityQuarantineTagUi.DefaultQuarantineTag);
            result.HighConfidenceSpamQuarantineTag = Safe(() =>
                Enum.TryParse<DtoM365.Microsoft365SecurityQuarantineTagUi>(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_HIGH_CONFIDENCE_SPAM_QUARANTINE_TAG], out var value) ? value : DtoM365.Microsoft365SecurityQuarantineTagUi.DefaultQuarantineTag);
            result.PhishQuarantineTag = Safe(() =>
                Enum.TryParse<DtoM365.Microsoft365SecurityQuarantineTagUi>(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_PHISH_QUARANTINE_TAG], out var value) ? value : DtoM365.Microsoft365SecurityQuarantineTagUi.DefaultQuarantineTag);
            // This is the only quarantine tag with a different fallback: an unreadable
            // high-confidence phish tag becomes AdminOnlyAccessPolicy.
            result.HighConfidencePhishQuarantineTag = Safe(() =>
                Enum.TryParse<DtoM365.Microsoft365SecurityQuarantineTagUi>(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_HIGH_CONFIDENCE_PHISH_QUARANTINE_TAG], out var value) ? value : DtoM365.Microsoft365SecurityQuarantineTagUi.AdminOnlyAccessPolicy);
            result.BulkQuarantineTag = Safe(() =>
                Enum.TryParse<DtoM365.Microsoft365SecurityQuarantineTagUi>(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_BULK_QUARANTINE_TAG], out var value) ? value : DtoM365.Microsoft365SecurityQuarantineTagUi.DefaultQuarantineTag);
            // Filtering options use the same integer-plus-IsDefined rule as the actions, all
            // checked against one shared enum. Only the fallback, On or Off, changes from field to
            // field, so check the default on each line when adding or copying a field.
            result.IncreaseScoreWithBizOrInfoUrls = Safe(() =>
                int.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_INCREASE_SCORE_WITH_BIZ_OR_INFO_URLS], out var value) && Enum.IsDefined(typeof(DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi), value)
                    ? (DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi)value
                    : DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi.On);
            // Defaults to Off. The embedded-tag, form-tag, frame, sensitive-word-list and SPF
            // hard-fail options also default to Off, and every other filtering option here
            // defaults to On.
            result.IncreaseScoreWithImageLinks = Safe(() =>
                int.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_INCREASE_SCORE_WITH_IMAGE_LINKS], out var value) && Enum.IsDefined(typeof(DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi), value)
                    ? (DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi)value
                    : DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi.Off);
            result.IncreaseScoreWithNumericIps = Safe(() =>
                int.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_INCREASE_SCORE_WITH_NUMERIC_IPS], out var value) && Enum.IsDefined(typeof(DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi), value)
                    ? (DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi)value
                    : DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi.On);
            result.IncreaseScoreWithRedirectToOtherPort = Safe(() =>
                int.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_INCREASE_SCORE_WITH_REDIRECT_TO_OTHER_PORT], out var value) && Enum.IsDefined(typeof(DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi), value)
                    ? (DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi)value
                    : DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi.On);
            // For example, a stored "0" becomes the member whose value is 0 only if the enum
            // declares one; otherwise this field becomes On.
            result.MarkAsSpamBulkMail = Safe(() =>
                int.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_MARK_AS_SPAM_BULK_MAIL], out var value) && Enum.IsDefined(typeof(DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi), value)
                    ? (DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi)value
                    : DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi.On);
            result.MarkAsSpamEmbedTagsInHtml = Safe(() =>
                int.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_MARK_AS_SPAM_EMBED_TAGS_IN_HTML], out var value) && Enum.IsDefined(typeof(DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi), value)
                    ? (DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi)value
                    : DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi.Off);
            result.MarkAsSpamEmptyMessages = Safe(() =>
                int.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_MARK_AS_SPAM_EMPTY_MESSAGES], out var value) && Enum.IsDefined(typeof(DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi), value)
                    ? (DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi)value
                    : DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi.On);
            result.MarkAsSpamFormTagsInHtml = Safe(() =>
                int.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_MARK_AS_SPAM_FORM_TAGS_IN_HTML], out var value) && Enum.IsDefined(typeof(DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi), value)
                    ? (DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi)value
                    : DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi.Off);
            result.MarkAsSpamFramesInHtml = Safe(() =>
                int.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_MARK_AS_SPAM_FRAMES_IN_HTML], out var value) && Enum.IsDefined(typeof(DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi), value)
                    ? (DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi)value
                    : DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi.Off);
            result.MarkAsSpamFromAddressAuthFail = Safe(() =>
                int.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_MARK_AS_SPAM_FROM_ADDRESS_AUTH_FAIL], out var value) && Enum.IsDefined(typeof(DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi), value)
                    ? (DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi)value
                    : DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi.On);
            result.MarkAsSpamJavaScriptInHtml = Safe(() =>
                int.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_MARK_AS_SPAM_JAVA_SCRIPT_IN_HTML], out var value) && Enum.IsDefined(typeof(DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi), value)
                    ? (DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi)value
                    : DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi.On);
            result.MarkAsSpamNdrBackscatter = Safe(() =>
                int.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_MARK_AS_SPAM_NDR_BACKSCATTER], out var value) && Enum.IsDefined(typeof(DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi), value)
                    ? (DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi)value
                    : DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi.On);
            result.MarkAsSpamObjectTagsInHtml = Safe(() =>
                int.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_MARK_AS_SPAM_OBJECT_TAGS_IN_HTML], out var value) && Enum.IsDefined(typeof(DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi), value)
                    ? (DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi)value
                    : DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi.On);
            result.MarkAsSpamSensitiveWordList = Safe(() =>
                int.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_MARK_AS_SPAM_SENSITIVE_WORD_LIST], out var value) && Enum.IsDefined(typeof(DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi), value)
                    ? (DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi)value
                    : DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi.Off);
            result.MarkAsSpamSpfRecordHardFail = Safe(() =>
                int.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_MARK_AS_SPAM_SPF_RECORD_HARD_FAIL], out var value) && Enum.IsDefined(typeof(DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi), value)
                    ? (DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi)value
                    : DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi.Off);
            result.MarkAsSpamWebBugsInHtml = Safe(() =>
                int.TryParse(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_MARK_AS_SPAM_WEB_BUGS_IN_HTML], out var value) && Enum.IsDefined(typeof(DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi), value)
                    ? (DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi)value
                    : DtoM365.Microsoft365SecurityAntiSpamFilteringOptionUi.On);
            // The returned model is the Core helper's object with the fields above filled in.
            // Values are returned as parsed, with no check that one field agrees with another.
            return result;
        }
    }
}
