/*
 * Converts Microsoft 365 anti-phish and anti-spam policies between backend objects and UI DTOs,
 * and declares the mapping for security settings. Each public policy method returns null for null
 * input and lets a Mapperly-generated core copy the members whose names match. It then assigns the
 * phish threshold and the quarantine tags by hand. Inbound, backend strings and ints become UI
 * enums; outbound, enums become member names and ints. A tag that is null or names no member falls
 * back to a fixed member instead of failing, and the hand assignments must follow the core call
 * because they overwrite the object it returns.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;
using TalleRex.EnterpriseServer.Base.Azure;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using Riok.Mapperly.Abstractions;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {
        /// <summary>
        /// Reads a backend anti-phish policy into the UI shape. The core copies the ordinary
        /// members, and the threshold and the four quarantine tags are then set here with
        /// fallbacks.
        /// </summary>
        public static Microsoft365SecurityAntiPhishPolicyUi ToMicrosoft365SecurityAntiPhishPolicyUi(Microsoft365SecurityAntiPhishPolicy source)
        {
            // Returning early keeps a null source out of the core and out of every lambda below,
            // each of which dereferences source.
            if (source == null) return null;

            // The assignments below replace whatever the core put in these five members, so they
            // must stay after this call.
            var result = ToMicrosoft365SecurityAntiPhishPolicyUiCore(source);

            // Enum.IsDefined on the int checks it against member values, so an int that matches no
            // member becomes Neutral rather than an out-of-range enum value.
            result.PhishThresholdLevel = Safe(() => Enum.IsDefined(typeof(Microsoft365SecurityAntiPhishThresholdLevelUi), source.PhishThresholdLevel)
                ? (Microsoft365SecurityAntiPhishThresholdLevelUi)source.PhishThresholdLevel
                : Microsoft365SecurityAntiPhishThresholdLevelUi.Neutral);

            // Enum.IsDefined and Enum.Parse match names case-sensitively and IsDefined does not
            // accept numeric strings. So "adminonlyaccesspolicy", "0" or null all give
            // DefaultFullAccessPolicy, while "AdminOnlyAccessPolicy" parses to that member. The
            // same rule applies to the three tags below.
            result.MailboxIntelligenceQuarantineTag = Safe(() =>
                !Enum.IsDefined(typeof(Microsoft365SecurityQuarantineTagUi), source.MailboxIntelligenceQuarantineTag ?? string.Empty)
                    ? Microsoft365SecurityQuarantineTagUi.DefaultFullAccessPolicy
                    : Enum.Parse<Microsoft365SecurityQuarantineTagUi>(source.MailboxIntelligenceQuarantineTag));

            result.SpoofQuarantineTag = Safe(() =>
                !Enum.IsDefined(typeof(Microsoft365SecurityQuarantineTagUi), source.SpoofQuarantineTag ?? string.Empty)
                    ? Microsoft365SecurityQuarantineTagUi.DefaultFullAccessPolicy
                    : Enum.Parse<Microsoft365SecurityQuarantineTagUi>(source.SpoofQuarantineTag));

            result.TargetedDomainQuarantineTag = Safe(() =>
                !Enum.IsDefined(typeof(Microsoft365SecurityQuarantineTagUi), source.TargetedDomainQuarantineTag ?? string.Empty)
                    ? Microsoft365SecurityQuarantineTagUi.DefaultFullAccessPolicy
                    : Enum.Parse<Microsoft365SecurityQuarantineTagUi>(source.TargetedDomainQuarantineTag));

            result.TargetedUserQuarantineTag = Safe(() =>
                !Enum.IsDefined(typeof(Microsoft365SecurityQuarantineTagUi), source.TargetedUserQuarantineTag ?? string.Empty)
                    ? Microsoft365SecurityQuarantineTagUi.DefaultFullAccessPolicy
                    : Enum.Parse<Microsoft365SecurityQuarantineTagUi>(source.TargetedUserQuarantineTag));

            return result;
        }

        /// <summary>
        /// Writes a UI anti-phish policy back to the backend shape. It is the reverse of the method
        /// above, turning enums back into the int and strings the backend holds.
        /// </summary>
        public static Microsoft365SecurityAntiPhishPolicy ToMicrosoft365SecurityAntiPhishPolicy(Microsoft365SecurityAntiPhishPolicyUi source)
        {
            if (source == null) return null;

            var result = ToMicrosoft365SecurityAntiPhishPolicyCore(source);

            // The cast yields the member's underlying int, so a threshold read in through the
            // defined-value check goes back unchanged.
            result.PhishThresholdLevel = Safe(() => (int)source.PhishThresholdLevel);
            // ToString gives the member name, which is the exact text the inbound check accepts. A
            // tag that was replaced by the fallback on reading is therefore written back as
            // "DefaultFullAccessPolicy", not as its original text.
            result.MailboxIntelligenceQuarantineTag = Safe(() => source.MailboxIntelligenceQuarantineTag.ToString());
            result.SpoofQuarantineTag = Safe(() => source.SpoofQuarantineTag.ToString());
            result.TargetedDomainQuarantineTag = Safe(() => source.TargetedDomainQuarantineTag.ToString());
            result.TargetedUserQuarantineTag = Safe(() => source.TargetedUserQuarantineTag.ToString());

            return result;
        }

        /// <summary>
        /// The generated core copies none of these UI members. The tag and threshold members are
        /// assigned afterwards by the public wrapper; Name, Identity and ExchangeObjectId have no
        /// member on the backend policy.
        /// </summary>
        [MapperIgnoreSource(nameof(Microsoft365SecurityAntiPhishPolicyUi.PhishThresholdLevel))]
        [MapperIgnoreSource(nameof(Microsoft365SecurityAntiPhishPolicyUi.MailboxIntelligenceQuarantineTag))]
        [MapperIgnoreSource(nameof(Microsoft365SecurityAntiPhishPolicyUi.SpoofQuarantineTag))]
        [MapperIgnoreSource(nameof(Microsoft365SecurityAntiPhishPolicyUi.TargetedDomainQuarantineTag))]
        [MapperIgnoreSource(nameof(Microsoft365SecurityAntiPhishPolicyUi.TargetedUserQuarantineTag))]
        [MapperIgnoreSource(nameof(Microsoft365SecurityAntiPhishPolicyUi.Name))]
        [MapperIgnoreSource(nameof(Microsoft365SecurityAntiPhishPolicyUi.ExchangeObjectId))]
        [MapperIgnoreSource(nameof(Microsoft365SecurityAntiPhishPolicyUi.Identity))]
        private static partial Microsoft365SecurityAntiPhishPolicy ToMicrosoft365SecurityAntiPhishPolicyCore(
            Microsoft365SecurityAntiPhishPolicyUi source);

        /// <summary>
        /// The generated cores read every quarantine tag they copy through this, so a tag that is
        /// missing or names no member gives DefaultFullAccessPolicy instead of failing the whole
        /// mapping (the wrappers then set their own fallbacks on the tags they handle).
        /// </summary>
        [UserMapping(Default = true)]
        private static Microsoft365SecurityQuarantineTagUi ToMicrosoft365SecurityQuarantineTagUi(string source) =>
            Enum.IsDefined(typeof(Microsoft365SecurityQuarantineTagUi), source ?? string.Empty)
                ? Enum.Parse<Microsoft365SecurityQuarantineTagUi>(source!)
                : Microsoft365SecurityQuarantineTagUi.DefaultFullAccessPolicy;

        // ========== Microsoft365SecurityAntiSpamPolicy ==========

        public static Microsoft365SecurityAntiSpamPolicyUi ToMicrosoft365SecurityAntiSpamPolicyUi(Microsoft365SecurityAntiSpamPolicy source)
        {
            // A null policy maps to null before the core or the tag lambdas touch it.
            if (source == null) return null;

            // The core leaves the five tag members unset, as the attributes on its declaration
            // direct, so each one must be assigned below.
            var result = ToMicrosoft365SecurityAntiSpamPolicyUiCore(source);

            // This uses the same case-sensitive name test as the anti-phish tags: null, wrong
            // casing or an unknown name gives DefaultFullAccessPolicy.
            result.SpamQuarantineTag = Safe(() =>
                !Enum.IsDefined(typeof(Microsoft365SecurityQuarantineTagUi), source.SpamQuarantineTag ?? string.Empty)
                    ? Microsoft365SecurityQuarantineTagUi.DefaultFullAccessPolicy
                    : Enum.Parse<Microsoft365SecurityQuarantineTagUi>(source.SpamQuarantineTag));

            result.HighConfidenceSpamQuarantineTag = Safe(() =>
                !Enum.IsDefined(typeof(Microsoft365SecurityQuarantineTagUi), source.HighConfidenceSpamQuarantineTag ?? string.Empty)
                    ? Microsoft365SecurityQuarantineTagUi.DefaultFullAccessPolicy
                    : Enum.Parse<Microsoft365SecurityQuarantineTagUi>(source.HighConfidenceSpamQuarantineTag));

            result.PhishQuarantineTag = Safe(() =>
                !Enum.IsDefined(typeof(Microsoft365SecurityQuarantineTagUi), source.PhishQuarantineTag ?? string.Empty)
                    ? Microsoft365SecurityQuarantineTagUi.DefaultFullAccessPolicy
                    : Enum.Parse<Microsoft365SecurityQuarantineTagUi>(source.PhishQuarantineTag));

            // This is the one tag here whose fallback is AdminOnlyAccessPolicy rather than
            // DefaultFullAccessPolicy. A missing high-confidence phish tag therefore shows as
            // admin-only access.
            result.HighConfidencePhishQuarantineTag = Safe(() =>
                !Enum.IsDefined(typeof(Microsoft365SecurityQuarantineTagUi), source.HighConfidencePhishQuarantineTag ?? string.Empty)
                    ? Microsoft365SecurityQuarantineTagUi.AdminOnlyAccessPolicy
                    : Enum.Parse<Microsoft365SecurityQuarantineTagUi>(source.HighConfidencePhishQuarantineTag));

            result.BulkQuarantineTag = Safe(() =>
                !Enum.IsDefined(typeof(Microsoft365SecurityQuarantineTagUi), source.BulkQuarantineTag ?? string.Empty)
                    ? Microsoft365SecurityQuarantineTagUi.DefaultFullAccessPolicy
                    : Enum.Parse<Microsoft365SecurityQuarantineTagUi>(source.BulkQuarantineTag));

            // All five tags have been replaced by this point, so none keeps a value from the core.
            return result;
        }

        /// <summary>
        /// These target ignores stop the generated core from filling the five tags, because the
        /// wrapper above assigns them with its own per-tag fallbacks.
        /// </summary>
        [MapperIgnoreTarget(nameof(Microsoft365SecurityAntiSpamPolicy.SpamQuarantineTag))]
        [MapperIgnoreTarget(nameof(Microsoft365SecurityAntiSpamPolicy.HighConfidenceSpamQuarantineTag))]
        [MapperIgnoreTarget(nameof(Microsoft365SecurityAntiSpamPolicy.PhishQuarantineTag))]
        [MapperIgnoreTarget(nameof(Microsoft365SecurityAntiSpamPolicy.HighConfidencePhishQuarantineTag))]
        [MapperIgnoreTarget(nameof(Microsoft365SecurityAntiSpamPolicy.BulkQuarantineTag))]
        private static partial Microsoft365SecurityAntiSpamPolicyUi ToMicrosoft365SecurityAntiSpamPolicyUiCore(
            Microsoft365SecurityAntiSpamPolicy source);

        /// <summary>
        /// Writes a UI anti-spam policy back to the backend shape. The core copies the ordinary
        /// members, and the tag enums are then turned into their member names.
        /// </summary>
        public static Microsoft365SecurityAntiSpamPolicy ToMicrosoft365SecurityAntiSpamPolicy(Microsoft365SecurityAntiSpamPolicyUi source)
        {
            // A null UI policy gives null rather than an empty backend object.
            if (source == null) return null;

            // The core skips the tags and the id members listed on its declaration, so the tags
            // are set below and the id members are not copied from the UI object at all.
            var result = ToMicrosoft365SecurityAntiSpamPolicyCore(source);

            // Each tag is written as its enum member name, so the inbound name test accepts it
            // unchanged on the next read.
            result.SpamQuarantineTag = Safe(() => source.SpamQuarantineTag.ToString());
            result.HighConfidenceSpamQuarantineTag = Safe(() => source.HighConfidenceSpamQuarantineTag.ToString());
            result.PhishQuarantineTag = Safe(() => source.PhishQuarantineTag.ToString());
            // An AdminOnlyAccessPolicy produced by the inbound fallback is written back as that
            // name. A tag that was missing on read thus becomes explicit on save.
            result.HighConfidencePhishQuarantineTag = Safe(() => source.HighConfidencePhishQuarantineTag.ToString());
            result.BulkQuarantineTag = Safe(() => source.BulkQuarantineTag.ToString());

            return result;
        }

        /// <summary>
        /// These source ignores leave the tags to the wrapper and keep FilterId, ExchangeObjectId
        /// and Identity from being copied from the UI object into the backend policy.
        /// </summary>
        [MapperIgnoreSource(nameof(Microsoft365SecurityAntiSpamPolicyUi.SpamQuarantineTag))]
        [MapperIgnoreSource(nameof(Microsoft365SecurityAntiSpamPolicyUi.HighConfidenceSpamQuarantineTag))]
        [MapperIgnoreSource(nameof(Microsoft365SecurityAntiSpamPolicyUi.PhishQuarantineTag))]
        [MapperIgnoreSource(nameof(Microsoft365SecurityAntiSpamPolicyUi.HighConfidencePhishQuarantineTag))]
        [MapperIgnoreSource(nameof(Microsoft365SecurityAntiSpamPolicyUi.BulkQuarantineTag))]
        [MapperIgnoreSource(nameof(Microsoft365SecurityAntiSpamPolicyUi.FilterId))]
        [MapperIgnoreSource(nameof(Microsoft365SecurityAntiSpamPolicyUi.ExchangeObjectId))]
        [MapperIgnoreSource(nameof(Microsoft365SecurityAntiSpamPolicyUi.Identity))]
        private static partial Microsoft365SecurityAntiSpamPolicy ToMicrosoft365SecurityAntiSpamPolicyCore(
            Microsoft365SecurityAntiSpamPolicyUi source);

        /// <summary>
        /// Mapperly generates this body from matching member names. No wrapper is declared for it
        /// here, so the null check and tag fallbacks written for the two policy types are not added
        /// around it.
        /// </summary>
        public static partial Microsoft365SecuritySettingsUi ToMicrosoft365SecuritySettingsUi(
            EsOrganizationMicrosoft365SecuritySettingsModel source);
    }
}
