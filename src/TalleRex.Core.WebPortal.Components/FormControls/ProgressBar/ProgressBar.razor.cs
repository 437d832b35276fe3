/*
 * Draws a horizontal quota bar whose width is ValueNow's share of the ValueMin to ValueMax range
 * and whose color switches at the ValueWarning and ValueDanger thresholds. Its label is built from
 * the values unless CustomLabel is given, and sits inside the bar or, for LabelAsSuffix, beside
 * it. When ValueMax is negative or ProgressBarVisible is false, only the label is rendered in a
 * span, optionally with an icon chosen by LabelClass. A ValueMax of -1 is read as unlimited in the
 * label.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Components.FormControls.ProgressBar
{

    /// <summary>
    ///
    /// </summary>
    public class ProgressBar : ComponentBase
    {

        private const string CssScope = "b-pjjm8s8ujb";

        #region Parameters

        /// <summary>
        /// Position of ValueNow between ValueMin and ValueMax as a whole percent. Example: min 0,
        /// max 200, now 50 gives 25. ValueMax of zero, or ValueMax equal to ValueMin, gives 0.
        /// </summary>
        private int Percent
        {
            get
            {
                // The float casts keep the division from truncating; Convert.ToInt32 then rounds
                // to nearest, so min 0, max 3, now 1 gives 33.33 and then 33. There is no
                // clamping: now 300 with max 200 gives 150.
                if (ValueMax != 0 && ValueMax != ValueMin)
                    return Convert.ToInt32(((float)ValueNow - (float)ValueMin) / (ValueMax - ValueMin) * 100f);
                else
                    return 0;
            }
        }

        /// <summary>
        ///
        /// </summary>
        private string ColorClass { get { return ValueNow < ValueDanger ? ValueNow < ValueWarning ? BackGroundColorClass : "bg-warning yellow" : "bg-danger red"; } }

        [Inject]
        private IStringLocalizer<ProgressBar> Localize { get; set; }

        /// <summary>
        ///
        /// </summary>
        [Parameter]
        public long ValueMin { get; set; }

        /// <summary>
        ///
        /// </summary>
        [Parameter, EditorRequired]
        public long ValueMax { get; set; }

        /// <summary>
        ///
        /// </summary>
        [Parameter]
        public long ValueNow { get; set; }

        /// <summary>
        ///
        /// </summary>
        [Parameter]
        public long ValueWarning { get; set; } = Int64.MaxValue;

        /// <summary>
        ///
        /// </summary>
        [Parameter]
        public long ValueDanger { get; set; } = Int64.MaxValue;

        /// <summary>
        ///
        /// </summary>
        [Parameter]
        public string CustomLabel { get; set; }

        /// <summary>
        ///
        /// </summary>
        [Parameter]
        public string BarWidth { get; set; }

        /// <summary>
        ///
        /// </summary>
        [Parameter]
        public bool ProgressBarVisible { get; set; }

        /// <summary>
        /// Used only when ValueNow is below both thresholds.
        /// </summary>
        [Parameter]
        public string BackGroundColorClass { get; set; } = "bg-success green";

        [Parameter]
        public ProgressBarType ProgressBarType { get; set; } = ProgressBarType.LabelAsSuffix;

        [Parameter]
        public string LabelClass { get; set; }

        [Parameter]
        public bool ShowQuotaLabelIcon { get; set; }

        #endregion

        #region Methods

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // A ValueMax of -1 (unlimited) fails this test, so unlimited quotas always take the
            // label-only path below.
            if (ValueMax >= 0 && ProgressBarVisible)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "custom-control-inline d-flex cynedex-progress-row");
                builder.AddAttribute(2, CssScope);

                builder.OpenElement(3, "div");
                // Without BarWidth the bar's column grows to fill the row; with it the column
                // keeps its own size and the inner div gets the given CSS width.
                builder.AddAttribute(4, "class", (BarWidth == null ? "flex-grow-1" : string.Empty) + " pt-1");
                builder.AddAttribute(5, CssScope);

                builder.OpenElement(6, "div");
                builder.AddAttribute(7, "class", "progress");
                builder.AddAttribute(8, "style", "width: " + BarWidth + ";");
                builder.AddAttribute(9, CssScope);

                builder.OpenElement(10, "div");
                // ColorClass gives red when ValueNow is at or above ValueDanger, otherwise yellow
                // when it is at or above ValueWarning, otherwise BackGroundColorClass. For
                // example, with warning 80 and danger 90, now 85 gives yellow; with both
                // thresholds at their long.MaxValue defaults the background class is used.
                builder.AddAttribute(11, "class", "progress-bar " + ColorClass + " text-dark");
                builder.AddAttribute(12, "role", "progressbar");
                builder.AddAttribute(13, "style", "width: " + Percent + "%; overflow: initial;");
                builder.AddAttribute(14, "aria-valuenow", ValueNow);
                builder.AddAttribute(15, "aria-valuemin", ValueMin);
                // A zero maximum is reported as int.MaxValue rather than 0, while Percent yields a
                // zero width in that case.
                builder.AddAttribute(16, "aria-valuemax", ValueMax == 0 ? (long)int.MaxValue : ValueMax);
                builder.AddAttribute(17, CssScope);
                // Inside the bar the label appears for every type except LabelAsSuffix, whose
                // label goes in the sibling div added below.
                builder.AddContent(18, ProgressBarType != ProgressBarType.LabelAsSuffix ? GetLabel() : string.Empty);
                builder.CloseElement();

                builder.CloseElement();
                builder.CloseElement();

                if (ProgressBarType == ProgressBarType.LabelAsSuffix)
                {
                    builder.OpenElement(19, "div");
                    builder.AddAttribute(20, CssScope);
                    builder.AddContent(21, GetLabel());
                    builder.CloseElement();
                }

                builder.CloseElement();
                return;
            }

            // Label-only fallback, reached when the bar is hidden or ValueMax is negative.
            builder.OpenElement(22, "span");
            builder.AddAttribute(23, "class", LabelClass);
            builder.AddAttribute(24, CssScope);
            if (ShowQuotaLabelIcon)
            {
                // The icon is added only for these two exact LabelClass values; any other class
                // shows the label alone.
                if (LabelClass == "text-success")
                    builder.AddMarkupContent(25, $"<i class=\"brilalin-rounded-mark\" {CssScope}></i>");
                else if (LabelClass == "text-danger")
                    builder.AddMarkupContent(26, $"<i class=\"brilalin-circle-cross\" {CssScope}></i>");
            }
            builder.AddContent(27, GetLabel());
            builder.CloseElement();
        }

        /// <summary>
        ///
        /// </summary>
        /// <returns></returns>
        private string GetLabel()
        {
            // A non-empty CustomLabel overrides every type and the unlimited case.
            if (!string.IsNullOrEmpty(CustomLabel))
                return CustomLabel;
            else
            {
                // ValueMax -1 is checked first, so an unlimited quota shows "now of Unlimited"
                // whatever the type. Otherwise, for max 200 and now 50, WithPercentLabel gives 25%
                // and the two now-of-total types give "50 of 200" with a localized "of".
                return ValueMax == -1
                    ? $"{ValueNow} {Localize["of"]} {Localize["Unlimited"]}"
                    : ProgressBarType switch
                    {
                        ProgressBarType.LabelFree => string.Empty,
                        ProgressBarType.WithPercentLabel => $"{Percent}%",
                        ProgressBarType.WithNowOfTotalLabel => $"{ValueNow} {Localize["of"]} {ValueMax}",
                        ProgressBarType.LabelAsSuffix => $"{ValueNow} {Localize["of"]} {ValueMax}",
                        _ => string.Empty,
                    };
            }
        }

        #endregion
    }

    /// <summary>
    /// 
    /// </summary>
    public enum ProgressBarType
    {
        /// <summary>
        /// GetLabel produces text only for WithPercentLabel, WithNowOfTotalLabel and LabelAsSuffix;
        /// the other members give an empty label unless CustomLabel is set or ValueMax is -1.
        /// </summary>
        WithPercentLabel,
        LabelFree,
        WithNowOfTotalLabel,
        LabelAsSuffix,
        Info,
        Default,
        ColorQuarter,
        Dynamic,
        // No label (the integrations page's shared storage writes the sizes beside the bar itself).
        Bytes
    }

}
