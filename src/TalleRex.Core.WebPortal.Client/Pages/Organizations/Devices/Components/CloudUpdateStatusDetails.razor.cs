/*
 * Renders a read-only panel of label/value rows that describe a device's cloud update state, all
 * taken from the single CloudUpdateStatusUi parameter and written by hand in BuildRenderTree. The
 * intended-mode and actual-mode rows always appear. The transition-status, transition-error,
 * readiness, primary-user and Intune check-in rows each appear only under their own condition.
 * Small private helpers turn the nullable modes, the transition status, the readiness value and
 * the reason flags into localized text or a CSS modifier. Every visible string except the raw
 * error text and the principal name goes through LocalizationHelper, keyed on this component.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Linq;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components
{
    public class CloudUpdateStatusDetails : ComponentBase
    {
        /// <summary>
        /// Empty-valued attribute stamped on each rendered element so that this component's scoped
        /// CSS selectors match; an element without it gets none of those styles.
        /// </summary>
        private const string CssScope = "b-t20o0mwi9o";

        /// <summary>
        /// Required input; BuildRenderTree and every helper read it without a null check, so the
        /// component must not render before it is set.
        /// </summary>
        [Parameter, EditorRequired]
        public CloudUpdateStatusUi Status { get; set; }

        /// <summary>
        /// Sequence numbers are fixed literals, one per call site, so the renderer's diff can match
        /// frames between renders; conditional blocks keep their numbers whether or not they run,
        /// and a new element needs unused numbers rather than shifting existing ones.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "cloud-update-status-details");
            builder.AddAttribute(2, CssScope);

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "cloud-update-status-details__row");
            builder.AddAttribute(5, CssScope);
            builder.OpenElement(6, "span");
            builder.AddAttribute(7, "class", "cloud-update-status-details__label");
            builder.AddAttribute(8, CssScope);
            builder.AddContent(9, LocalizationHelper.Localize(this, "ProfileMode"));
            builder.CloseElement();
            // Whitespace text between the label and value spans, kept so inline spacing matches
            // the markup layout.
            builder.AddMarkupContent(10, "\r\n        ");
            builder.OpenElement(11, "span");
            builder.AddAttribute(12, "class", "cloud-update-status-details__value");
            builder.AddAttribute(13, CssScope);
            builder.AddContent(14, ModeText(Status.IntendedMode));
            // The fallback hint sits inside the intended-mode value span, after the intended
            // mode's text, and names the effective mode through the FallbackTo format string.
            if (Status.IsFallback)
            {
                builder.OpenElement(15, "span");
                builder.AddAttribute(16, "class", "cloud-update-status-details__hint");
                builder.AddAttribute(17, CssScope);
                builder.AddContent(18, LocalizationHelper.LocalizeFormat(this, "FallbackTo", ModeText(Status.EffectiveMode)));
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(19, "\r\n    ");

            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "cloud-update-status-details__row");
            builder.AddAttribute(22, CssScope);
            builder.OpenElement(23, "span");
            builder.AddAttribute(24, "class", "cloud-update-status-details__label");
            builder.AddAttribute(25, CssScope);
            builder.AddContent(26, LocalizationHelper.Localize(this, "ActualMode"));
            builder.CloseElement();
            builder.AddMarkupContent(27, "\r\n        ");
            builder.OpenElement(28, "span");
            builder.AddAttribute(29, "class", "cloud-update-status-details__value");
            builder.AddAttribute(30, CssScope);
            // Actual mode goes through ActualModeText, not ModeText, so UserChoice reads as the
            // HandsOff label here while the intended-mode row shows the enum's own localized name;
            // a missing actual mode shows NotReported.
            builder.AddContent(31, Status.ActualMode.HasValue
                ? ActualModeText(Status.ActualMode.Value)
                : LocalizationHelper.Localize(this, "NotReported"));
            // IsDrift is taken from the status as given; this component does not compare intended
            // and actual mode itself.
            if (Status.IsDrift)
            {
                builder.OpenElement(32, "span");
                builder.AddAttribute(33, "class", "cloud-update-status-details__chip cloud-update-status-details__chip--warning");
                builder.AddAttribute(34, CssScope);
                builder.AddContent(35, LocalizationHelper.Localize(this, "Drift"));
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();

            // The transition row shows when the effective mode counts as cloud, or when a
            // transition has a Pending, Success or Failed result; for example a non-cloud
            // effective mode with no transition status hides it, while a cloud effective mode with
            // no status shows it with NotReported and a neutral chip.
            var showTransition = CloudUpdateStatusUi.IsCloud(Status.EffectiveMode)
                || Status.TransitionStatus is CloudUpdateTransitionStatusUi.Pending
                    or CloudUpdateTransitionStatusUi.Success
                    or CloudUpdateTransitionStatusUi.Failed;
            if (showTransition)
            {
                builder.OpenElement(36, "div");
                builder.AddAttribute(37, "class", "cloud-update-status-details__row");
                builder.AddAttribute(38, CssScope);
                builder.OpenElement(39, "span");
                builder.AddAttribute(40, "class", "cloud-update-status-details__label");
                builder.AddAttribute(41, CssScope);
                builder.AddContent(42, LocalizationHelper.Localize(this, "TransitionStatus"));
                builder.CloseElement();
                builder.AddMarkupContent(43, "\r\n            ");
                builder.OpenElement(44, "span");
                builder.AddAttribute(45, "class", "cloud-update-status-details__value");
                builder.AddAttribute(46, CssScope);
                builder.OpenElement(47, "span");
                // The chip modifier comes from TransitionChipClass; for example Failed appends the
                // danger modifier.
                builder.AddAttribute(48, "class", "cloud-update-status-details__chip cloud-update-status-details__chip--" + TransitionChipClass());
                builder.AddAttribute(49, CssScope);
                // Localizing the enum value is coalesced with NotReported, so both a missing
                // status and a null localization fall back to that text.
                builder.AddContent(50, (Status.TransitionStatus.HasValue ? LocalizationHelper.Localize(Status.TransitionStatus.Value) : null)
                    ?? LocalizationHelper.Localize(this, "NotReported"));
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            // The error row depends only on TransitionError being non-empty, so it can appear even
            // when the transition row above is hidden; the text is added as plain content, not
            // markup.
            if (!string.IsNullOrEmpty(Status.TransitionError))
            {
                builder.OpenElement(51, "div");
                builder.AddAttribute(52, "class", "cloud-update-status-details__row");
                builder.AddAttribute(53, CssScope);
                builder.OpenElement(54, "span");
                builder.AddAttribute(55, "class", "cloud-update-status-details__label");
                builder.AddAttribute(56, CssScope);
                builder.AddContent(57, LocalizationHelper.Localize(this, "TransitionError"));
                builder.CloseElement();
                builder.AddMarkupContent(58, "\r\n            ");
                builder.OpenElement(59, "span");
                builder.AddAttribute(60, "class", "cloud-update-status-details__value cloud-update-status-details__value--error");
                builder.AddAttribute(61, CssScope);
                builder.AddContent(62, Status.TransitionError);
                builder.CloseElement();
                builder.CloseElement();
            }

            // Readiness, primary user and Intune check-in rows are gated on the intended mode, not
            // the effective one, so a device that wants cloud mode but has fallen back still shows
            // them.
            if (CloudUpdateStatusUi.IsCloud(Status.IntendedMode))
            {
                builder.OpenElement(63, "div");
                builder.AddAttribute(64, "class", "cloud-update-status-details__row");
                builder.AddAttribute(65, CssScope);
                builder.OpenElement(66, "span");
                builder.AddAttribute(67, "class", "cloud-update-status-details__label");
                builder.AddAttribute(68, CssScope);
                builder.AddContent(69, LocalizationHelper.Localize(this, "Readiness"));
                builder.CloseElement();
                builder.AddMarkupContent(70, "\r\n            ");
                builder.OpenElement(71, "span");
                builder.AddAttribute(72, "class", "cloud-update-status-details__value");
                builder.AddAttribute(73, CssScope);
                builder.AddContent(74, ReadinessText());
                // The reasons hint renders only when at least one flag is set, wrapping the
                // comma-separated list from ReasonsText in parentheses.
                if (Status.ReadinessReasons != CloudUpdateReadinessReasonsUi.None)
                {
                    builder.OpenElement(75, "span");
                    builder.AddAttribute(76, "class", "cloud-update-status-details__hint cloud-update-status-details__hint--block");
                    builder.AddAttribute(77, CssScope);
                    builder.AddContent(78, "(");
                    builder.AddContent(79, ReasonsText());
                    builder.AddContent(80, ")");
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(81, "\r\n        ");

                builder.OpenElement(82, "div");
                builder.AddAttribute(83, "class", "cloud-update-status-details__row");
                builder.AddAttribute(84, CssScope);
                builder.OpenElement(85, "span");
                builder.AddAttribute(86, "class", "cloud-update-status-details__label");
                builder.AddAttribute(87, CssScope);
                builder.AddContent(88, LocalizationHelper.Localize(this, "PrimaryUser"));
                builder.CloseElement();
                builder.AddMarkupContent(89, "\r\n            ");
                builder.OpenElement(90, "span");
                builder.AddAttribute(91, "class", "cloud-update-status-details__value");
                builder.AddAttribute(92, CssScope);
                // A null or empty principal name shows NotAssigned instead of a blank value.
                builder.AddContent(93, string.IsNullOrEmpty(Status.PrimaryUserPrincipalName)
                    ? LocalizationHelper.Localize(this, "NotAssigned")
                    : Status.PrimaryUserPrincipalName);
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(94, "\r\n        ");

                builder.OpenElement(95, "div");
                builder.AddAttribute(96, "class", "cloud-update-status-details__row");
                builder.AddAttribute(97, CssScope);
                builder.OpenElement(98, "span");
                builder.AddAttribute(99, "class", "cloud-update-status-details__label");
                builder.AddAttribute(100, CssScope);
                builder.AddContent(101, LocalizationHelper.Localize(this, "IntuneLastCheckIn"));
                builder.CloseElement();
                builder.AddMarkupContent(102, "\r\n            ");
                builder.OpenElement(103, "span");
                builder.AddAttribute(104, "class", "cloud-update-status-details__value");
                builder.AddAttribute(105, CssScope);
                // The timestamp is formatted with the current culture's general "G" pattern and
                // passed into the UtcTime format string; no time-zone conversion happens here, and
                // a missing value shows Never.
                builder.AddContent(106, Status.IntuneLastSyncUtc.HasValue
                    ? LocalizationHelper.LocalizeFormat(this, "UtcTime", Status.IntuneLastSyncUtc.Value.ToString("G"))
                    : LocalizationHelper.Localize(this, "Never"));
                builder.CloseElement();
                builder.CloseElement();
            }

            // Closes the outer container opened first; every Open above has a matching Close,
            // which the builder requires for a well-formed tree.
            builder.CloseElement();
        }

        /// <summary>
        /// A null mode, or a mode the helper localizes to null, both yield NotReported; used for
        /// the intended mode and for the fallback hint's effective mode.
        /// </summary>
        private string ModeText(CloudUpdateModeEnumUi? mode)
        {
            return (mode.HasValue ? LocalizationHelper.Localize(mode.Value) : null) ?? LocalizationHelper.Localize(this, "NotReported");
        }

        /// <summary>
        /// Only UserChoice is special-cased, to the component's HandsOff text; every other mode
        /// uses the enum's localized name, and a null result there is not replaced.
        /// </summary>
        private string ActualModeText(CloudUpdateModeEnumUi mode)
        {
            return mode == CloudUpdateModeEnumUi.UserChoice
                ? LocalizationHelper.Localize(this, "HandsOff")
                : LocalizationHelper.Localize(mode);
        }

        /// <summary>
        /// Maps the transition status to the chip's CSS modifier suffix; null and any unlisted
        /// value give neutral.
        /// </summary>
        private string TransitionChipClass()
        {
            return Status.TransitionStatus switch
            {
                CloudUpdateTransitionStatusUi.Success => "success",
                CloudUpdateTransitionStatusUi.Pending => "info",
                CloudUpdateTransitionStatusUi.Failed => "danger",
                _ => "neutral"
            };
        }

        /// <summary>
        /// Ready and ReadyWufb pick their own texts and NotReady its own; any other value falls to
        /// NotEvaluated.
        /// </summary>
        private string ReadinessText() => Status.Readiness switch
        {
            CloudUpdateReadinessUi.Ready => LocalizationHelper.Localize(this, "ReadyForWufbAndAutopatch"),
            CloudUpdateReadinessUi.ReadyWufb => LocalizationHelper.Localize(this, "ReadyForWufb"),
            CloudUpdateReadinessUi.NotReady => LocalizationHelper.Localize(this, "NotReady"),
            _ => LocalizationHelper.Localize(this, "NotEvaluated")
        };

        /// <summary>
        /// Treats ReadinessReasons as bit flags: it walks every declared member in Enum.GetValues
        /// order (ascending underlying value), drops None and keeps each member whose bits are all
        /// set; for example, members with values 1 and 4 set yield their two localized names joined
        /// as "first, second". A declared member that combines several bits is also listed when all
        /// its bits are present.
        /// </summary>
        private string ReasonsText()
        {
            var parts = System.Enum.GetValues<CloudUpdateReadinessReasonsUi>()
                .Where(r => r != CloudUpdateReadinessReasonsUi.None && Status.ReadinessReasons.HasFlag(r))
                .Select(r => LocalizationHelper.Localize(r));
            return string.Join(", ", parts);
        }
    }
}
