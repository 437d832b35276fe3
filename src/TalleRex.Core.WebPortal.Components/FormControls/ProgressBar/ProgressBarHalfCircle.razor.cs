/*
 * Draws a half-circle gauge of used against allocated amounts. The same SVG arc is drawn twice,
 * once as background and once with a pNN class naming the percentage, above a percent figure and
 * the caller's Description. A negative AllocatedValue is treated as unlimited, giving the p100
 * class and an infinity icon in place of the percent.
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
    public class ProgressBarHalfCircle : ComponentBase
    {

        private const string CssScope = "b-s551k5skvf";
        /// <summary>
        /// An arc from (20,120) to (220,120) with radius 100, forming a half circle inside the 240
        /// by 130 viewBox; both paths use it so the progress path lies exactly over the background.
        /// </summary>
        private const string ArcPath = "M20 120 A100 100 0 0 1 220 120";

        #region Properties

        [Inject]
        private IStringLocalizer<ProgressBarHalfCircle> Localize { get; set; }

        [Parameter]
        public double UsedValue { get; set; }

        [Parameter]
        public double AllocatedValue { get; set; }

        [Parameter]
        public RenderFragment Description { get; set; }

        /// <summary>
        /// The percent is rounded to a whole number, so used 30 of 40 gives 75. It is not capped,
        /// so 50 of 40 gives 125, and an allocation of zero or less gives 0.
        /// </summary>
        private double Value => AllocatedValue > 0 ? Math.Round(UsedValue / AllocatedValue * 100) : 0;

        /// <summary>
        /// A negative allocation maps to p100 so the arc appears full, even though Value is 0 in
        /// that case.
        /// </summary>
        private string ProgressClass => $"p{(AllocatedValue < 0 ? "100" : Value)}";

        #endregion

        #region Methods

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "half-circle-chart");
            builder.AddAttribute(2, CssScope);
            builder.AddMarkupContent(3, $"<div class=\"blur-background\" {CssScope}></div>\r\n    ");

            builder.OpenElement(4, "svg");
            builder.AddAttribute(5, "width", "240");
            builder.AddAttribute(6, "height", "130");
            builder.AddAttribute(7, "viewBox", "0 0 240 130");
            builder.AddAttribute(8, "preserveAspectRatio", "xMidYMin");
            builder.AddAttribute(9, CssScope);
            builder.AddMarkupContent(10, $"<path class=\"progress-circle background\" d=\"{ArcPath}\" {CssScope}></path>\r\n        ");
            builder.OpenElement(11, "path");
            builder.AddAttribute(12, "class", "progress-circle progress " + ProgressClass);
            builder.AddAttribute(13, "d", ArcPath);
            builder.AddAttribute(14, CssScope);
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(15, "\r\n    ");

            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "quota");
            builder.AddAttribute(18, CssScope);
            if (AllocatedValue < 0)
            {
                builder.AddMarkupContent(19, $"<i class=\"brilalin-infinity\" {CssScope}></i>");
            }
            else
            {
                builder.OpenElement(20, "div");
                builder.AddAttribute(21, "class", "quota__used");
                builder.AddAttribute(22, CssScope);
                // Value is a whole-number double, so it renders without decimals and is followed
                // by a percent sign.
                builder.AddContent(23, Value);
                builder.AddContent(24, "%");
                builder.CloseElement();
            }
            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "quota__allocated");
            builder.AddAttribute(27, CssScope);
            builder.AddContent(28, Description);
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        #endregion
    }
}
