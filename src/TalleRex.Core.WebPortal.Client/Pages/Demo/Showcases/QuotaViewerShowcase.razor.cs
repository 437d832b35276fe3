/*
 * Builds a demo page section that shows the QuotaViewer component in five groups: boolean quotas,
 * numeric quotas at several usage levels, an unlimited quota, viewers without a label, and viewers
 * with a leading progress bar. The output is one ShowcaseSection, and its Subtitle and Body are
 * passed as render fragments, so the section component decides where they appear. Each group is a
 * div that holds a static header and then QuotaViewer instances fed with fixed literal values.
 * There is no state, service or event handling, so the tree is the same on every render.
 */
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases
{
    /// <summary>
    /// Has no parameters or fields; everything it shows comes from literals in BuildRenderTree, so
    /// changing the demo means editing those values.
    /// </summary>
    public class QuotaViewerShowcase : ComponentBase
    {
        /// <summary>
        /// Emits render frames in order. The integer passed with each call is a sequence number
        /// that the Blazor renderer uses to match frames between renders, so each one must stay
        /// unique here and should rise in source order. A new frame needs a number that keeps that
        /// order.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // The plain parameters are set first. The Subtitle and Body attributes that follow
            // still belong to this same component until the CloseComponent at the end of the
            // method.
            __builder.OpenComponent<ShowcaseSection>(0);
            __builder.AddComponentParameter(1, "Id", "quota-viewer");
            __builder.AddComponentParameter(2, "Title", "QuotaViewer");
            __builder.AddComponentParameter(3, "IsWip", false);
            // Subtitle is a RenderFragment, so its text is written through a nested builder when
            // ShowcaseSection renders it, not at this point.
            __builder.AddAttribute(4, "Subtitle", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.AddContent(5, "Single-row quota item with optional label, badge / progress, and usage-based coloring");
            }
            ));
            // Body holds all five groups. Each group follows the same pattern: an outer div capped
            // at 600px, a header of static markup, the viewers, and then CloseElement before the
            // whitespace markup that separates it from the next group.
            __builder.AddAttribute(6, "Body", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenElement(7, "div");
                __builder2.AddAttribute(8, "class", "demo-section");
                __builder2.AddAttribute(9, "style", "max-width: 600px;");
                // The same bare attribute name is set on every container and also appears inside
                // every header markup string, so style rules keyed on it match both; changing it
                // means changing every occurrence.
                __builder2.AddAttribute(10, "b-we6x2fv1s8");
                __builder2.AddMarkupContent(11, "<div class=\"demo-section-header\" b-we6x2fv1s8><h3 b-we6x2fv1s8>Boolean quotas</h3>\r\n                <span b-we6x2fv1s8>QuotaTypeId=1 — chip badge with success/danger state</span></div>\r\n            ");
                // Boolean viewers pass QuotaTypeId 1 and a QuotaValue of 1 or 0, with no used or
                // available counts; this pair shows both badge states. Every viewer on the page
                // passes PackageId 0 and a fixed QuotaName.
                __builder2.OpenComponent<QuotaViewer>(12);
                __builder2.AddComponentParameter(13, "PackageId", 0);
                __builder2.AddComponentParameter(14, "QuotaName", "Demo.Boolean");
                __builder2.AddComponentParameter(15, "QuotaTypeId", 1);
                __builder2.AddComponentParameter(16, "Label", "ASP.NET 4.0");
                __builder2.AddComponentParameter(17, "QuotaValue", 1);
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(18, "\r\n            ");
                __builder2.OpenComponent<QuotaViewer>(19);
                __builder2.AddComponentParameter(20, "PackageId", 0);
                __builder2.AddComponentParameter(21, "QuotaName", "Demo.Boolean");
                __builder2.AddComponentParameter(22, "QuotaTypeId", 1);
                __builder2.AddComponentParameter(23, "Label", "PHP 4.x");
                __builder2.AddComponentParameter(24, "QuotaValue", 0);
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(25, "\r\n\r\n        ");
                __builder2.OpenElement(26, "div");
                __builder2.AddAttribute(27, "class", "demo-section");
                __builder2.AddAttribute(28, "style", "max-width: 600px;");
                __builder2.AddAttribute(29, "b-we6x2fv1s8");
                __builder2.AddMarkupContent(30, "<div class=\"demo-section-header\" b-we6x2fv1s8><h3 b-we6x2fv1s8>Numeric quotas — usage-based colors</h3>\r\n                <span b-we6x2fv1s8>Green &lt; 80%, yellow 80–99%, red ≥ 100%, neutral for empty (0/0)</span></div>\r\n            ");
                __builder2.OpenComponent<QuotaViewer>(31);
                __builder2.AddComponentParameter(32, "PackageId", 0);
                __builder2.AddComponentParameter(33, "QuotaName", "Demo.Numeric");
                __builder2.AddComponentParameter(34, "QuotaTypeId", 2);
                __builder2.AddComponentParameter(35, "Label", "Mailboxes");
                // QuotaAvailable is passed as QuotaValue minus QuotaUsedValue (10 − 3 = 7) rather
                // than computed. When one of these values is edited, the other two must be
                // adjusted to stay consistent.
                __builder2.AddComponentParameter(36, "QuotaValue", 10);
                __builder2.AddComponentParameter(37, "QuotaUsedValue", 3);
                __builder2.AddComponentParameter(38, "QuotaAvailable", 7);
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(39, "\r\n            ");
                __builder2.OpenComponent<QuotaViewer>(40);
                __builder2.AddComponentParameter(41, "PackageId", 0);
                __builder2.AddComponentParameter(42, "QuotaName", "Demo.Numeric");
                __builder2.AddComponentParameter(43, "QuotaTypeId", 2);
                __builder2.AddComponentParameter(44, "Label", "Domains");
                __builder2.AddComponentParameter(45, "QuotaValue", 10);
                // 9 of 10 used is 90%, which falls in the yellow band given in the group header;
                // the 3 of 10 row above is 30%, which is green.
                __builder2.AddComponentParameter(46, "QuotaUsedValue", 9);
                __builder2.AddComponentParameter(47, "QuotaAvailable", 1);
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(48, "\r\n            ");
                __builder2.OpenComponent<QuotaViewer>(49);
                __builder2.AddComponentParameter(50, "PackageId", 0);
                __builder2.AddComponentParameter(51, "QuotaName", "Demo.Numeric");
                __builder2.AddComponentParameter(52, "QuotaTypeId", 2);
                __builder2.AddComponentParameter(53, "Label", "Allow ZIP");
                // 7 of 7 used is 100%, the case the header gives as red, and QuotaAvailable drops
                // to 0.
                __builder2.AddComponentParameter(54, "QuotaValue", 7);
                __builder2.AddComponentParameter(55, "QuotaUsedValue", 7);
                __builder2.AddComponentParameter(56, "QuotaAvailable", 0);
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(57, "\r\n            ");
                __builder2.OpenComponent<QuotaViewer>(58);
                __builder2.AddComponentParameter(59, "PackageId", 0);
                __builder2.AddComponentParameter(60, "QuotaName", "Demo.Numeric");
                __builder2.AddComponentParameter(61, "QuotaTypeId", 2);
                __builder2.AddComponentParameter(62, "Label", "Shared SSL Folders");
                // All three counts are 0. This is the empty case that the header gives as neutral,
                // since 0 of 0 has no defined usage percentage.
                __builder2.AddComponentParameter(63, "QuotaValue", 0);
                __builder2.AddComponentParameter(64, "QuotaUsedValue", 0);
                __builder2.AddComponentParameter(65, "QuotaAvailable", 0);
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(66, "\r\n\r\n        ");
                __builder2.OpenElement(67, "div");
                __builder2.AddAttribute(68, "class", "demo-section");
                __builder2.AddAttribute(69, "style", "max-width: 600px;");
                __builder2.AddAttribute(70, "b-we6x2fv1s8");
                __builder2.AddMarkupContent(71, "<div class=\"demo-section-header\" b-we6x2fv1s8><h3 b-we6x2fv1s8>Unlimited quota</h3>\r\n                <span b-we6x2fv1s8>QuotaValue=-1 — text only, no progress bar</span></div>\r\n            ");
                __builder2.OpenComponent<QuotaViewer>(72);
                __builder2.AddComponentParameter(73, "PackageId", 0);
                __builder2.AddComponentParameter(74, "QuotaName", "Demo.Numeric");
                __builder2.AddComponentParameter(75, "QuotaTypeId", 2);
                __builder2.AddComponentParameter(76, "Label", "Storage");
                // QuotaValue -1 is the unlimited case named in the header. A used count of 42 is
                // still passed, but QuotaAvailable is left out, so the viewer keeps that
                // parameter's default.
                __builder2.AddComponentParameter(77, "QuotaValue", -1);
                __builder2.AddComponentParameter(78, "QuotaUsedValue", 42);
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(79, "\r\n\r\n        ");
                __builder2.OpenElement(80, "div");
                __builder2.AddAttribute(81, "class", "demo-section");
                __builder2.AddAttribute(82, "style", "max-width: 600px;");
                __builder2.AddAttribute(83, "b-we6x2fv1s8");
                __builder2.AddMarkupContent(84, "<div class=\"demo-section-header\" b-we6x2fv1s8><h3 b-we6x2fv1s8>Without label (standalone)</h3>\r\n                <span b-we6x2fv1s8>When Label is omitted, only the right-side value/badge is rendered (back-compat layout)</span></div>\r\n            ");
                // Label is omitted on both viewers in this group, and that is their only
                // difference from earlier rows. This numeric row repeats the 3 of 10 values, and
                // the boolean row below repeats the enabled state.
                __builder2.OpenComponent<QuotaViewer>(85);
                __builder2.AddComponentParameter(86, "PackageId", 0);
                __builder2.AddComponentParameter(87, "QuotaName", "Demo.Numeric");
                __builder2.AddComponentParameter(88, "QuotaTypeId", 2);
                __builder2.AddComponentParameter(89, "QuotaValue", 10);
                __builder2.AddComponentParameter(90, "QuotaUsedValue", 3);
                __builder2.AddComponentParameter(91, "QuotaAvailable", 7);
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(92, "\r\n            ");
                __builder2.OpenComponent<QuotaViewer>(93);
                __builder2.AddComponentParameter(94, "PackageId", 0);
                __builder2.AddComponentParameter(95, "QuotaName", "Demo.Boolean");
                __builder2.AddComponentParameter(96, "QuotaTypeId", 1);
                __builder2.AddComponentParameter(97, "QuotaValue", 1);
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(98, "\r\n\r\n        ");
                __builder2.OpenElement(99, "div");
                __builder2.AddAttribute(100, "class", "demo-section");
                __builder2.AddAttribute(101, "style", "max-width: 600px;");
                __builder2.AddAttribute(102, "b-we6x2fv1s8");
                __builder2.AddMarkupContent(103, "<div class=\"demo-section-header\" b-we6x2fv1s8><h3 b-we6x2fv1s8>Leading progress bar</h3>\r\n                <span b-we6x2fv1s8>ProgressPlacement=\"Leading\" — fixed-width bar inline, before the text on one row; used for quota summaries under a table</span></div>\r\n            ");
                // These three rows reuse the 3 of 10, 9 of 10 and 7 of 7 levels from the numeric
                // group, so the two bar placements can be compared at the same usage.
                __builder2.OpenComponent<QuotaViewer>(104);
                __builder2.AddComponentParameter(105, "PackageId", 0);
                __builder2.AddComponentParameter(106, "QuotaName", "Demo.Numeric");
                __builder2.AddComponentParameter(107, "QuotaTypeId", 2);
                __builder2.AddComponentParameter(108, "Label", "RDS Collections");
                // ProgressPlacement is set to Leading only in this group; all other viewers leave
                // it unset and get the component's default placement.
                __builder2.AddComponentParameter(109, "ProgressPlacement", QuotaProgressPlacement.Leading);
                __builder2.AddComponentParameter(110, "QuotaValue", 10);
                __builder2.AddComponentParameter(111, "QuotaUsedValue", 3);
                __builder2.AddComponentParameter(112, "QuotaAvailable", 7);
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(113, "\r\n            ");
                __builder2.OpenComponent<QuotaViewer>(114);
                __builder2.AddComponentParameter(115, "PackageId", 0);
                __builder2.AddComponentParameter(116, "QuotaName", "Demo.Numeric");
                __builder2.AddComponentParameter(117, "QuotaTypeId", 2);
                __builder2.AddComponentParameter(118, "Label", "Mailboxes");
                __builder2.AddComponentParameter(119, "ProgressPlacement", QuotaProgressPlacement.Leading);
                __builder2.AddComponentParameter(120, "QuotaValue", 10);
                __builder2.AddComponentParameter(121, "QuotaUsedValue", 9);
                __builder2.AddComponentParameter(122, "QuotaAvailable", 1);
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(123, "\r\n            ");
                __builder2.OpenComponent<QuotaViewer>(124);
                __builder2.AddComponentParameter(125, "PackageId", 0);
                __builder2.AddComponentParameter(126, "QuotaName", "Demo.Numeric");
                __builder2.AddComponentParameter(127, "QuotaTypeId", 2);
                __builder2.AddComponentParameter(128, "Label", "Domains");
                __builder2.AddComponentParameter(129, "ProgressPlacement", QuotaProgressPlacement.Leading);
                __builder2.AddComponentParameter(130, "QuotaValue", 7);
                __builder2.AddComponentParameter(131, "QuotaUsedValue", 7);
                __builder2.AddComponentParameter(132, "QuotaAvailable", 0);
                __builder2.CloseComponent();
                __builder2.CloseElement();
            }
            ));
            // Closes the ShowcaseSection opened at the top. It must come after both fragment
            // attributes, because attributes can only be added while their component frame is
            // still open.
            __builder.CloseComponent();
        }
    }
}
