/*
 * Builds a demo page that renders MetricCard tiles inside one ShowcaseSection, grouped into four
 * labelled sections: a single card, a row of four cards, a card without an icon and a card with a
 * long title. Everything is fixed literal data, so every render produces the same tree and the
 * component keeps no state. Each section follows the same pattern: a demo-section div, a static
 * header written as raw markup, then a demo-button-row div holding the cards.
 */
using TalleRex.Core.WebPortal.Components.FormControls;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases
{
    /// <summary>
    /// Has no fields or parameters, so nothing here changes between renders and the page never
    /// needs to re-render itself.
    /// </summary>
    public class MetricCardShowcase : Microsoft.AspNetCore.Components.ComponentBase
    {
        /// <summary>
        /// Describes the whole page in one pass: it opens the ShowcaseSection, fills three of its
        /// parameters and closes it, with every nested element opened and closed in strict order.
        /// </summary>
        protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // Each sequence number is a fixed literal that rises through the method. The renderer
            // matches frames between renders by these numbers, so new content needs numbers of its
            // own rather than shifting the existing ones.
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases.ShowcaseSection>(0);
            __builder.AddAttribute(1, "Id", "metric-card");
            __builder.AddAttribute(2, "Title", "MetricCard");
            // Subtitle and Body are passed as RenderFragment delegates, so ShowcaseSection decides
            // where they appear, and they write into the nested builder rather than the outer one.
            __builder.AddAttribute(3, "Subtitle", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.AddContent(4, "Icon + value + label tile for KPI dashboards");
            }
            ));
            __builder.AddAttribute(5, "Body", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenElement(6, "div");
                __builder2.AddAttribute(7, "class", "demo-section");
                // This valueless attribute is the CSS isolation scope marker. The same marker is
                // repeated on every element and inside each markup string, so styles scoped to
                // this page reach the raw markup as well.
                __builder2.AddAttribute(8, "b-ihflwcy5gt");
                // The header is added as one markup string, which the renderer inserts as HTML
                // without building separate frames, so its text cannot bind to data.
                __builder2.AddMarkupContent(9, "<div class=\"demo-section-header\" b-ihflwcy5gt><h3 b-ihflwcy5gt>Single card</h3>\r\n                <span b-ihflwcy5gt>Pass IconClass for the leading icon — the value is prefixed with a currency symbol</span></div>\r\n            ");
                __builder2.OpenElement(10, "div");
                __builder2.AddAttribute(11, "class", "demo-button-row");
                __builder2.AddAttribute(12, "b-ihflwcy5gt");
                // Value is passed as a preformatted string, so digit grouping and decimals come
                // from these literals and not from MetricCard.
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.MetricCard>(13);
                __builder2.AddAttribute(14, "Title", "Monthly revenue");
                __builder2.AddAttribute(15, "Value", "12,540.00");
                __builder2.AddAttribute(16, "IconClass", "brilalin-dollar");
                __builder2.CloseComponent();
                // Closes the demo-button-row div and then the demo-section div. Dropping either
                // close would nest every later section inside this one.
                __builder2.CloseElement();
                __builder2.CloseElement();
                // Only whitespace between sections. It has its own sequence number because it is a
                // separate frame.
                __builder2.AddMarkupContent(17, "\r\n\r\n        ");
                __builder2.OpenElement(18, "div");
                __builder2.AddAttribute(19, "class", "demo-section");
                __builder2.AddAttribute(20, "b-ihflwcy5gt");
                __builder2.AddMarkupContent(21, "<div class=\"demo-section-header\" b-ihflwcy5gt><h3 b-ihflwcy5gt>KPI row</h3>\r\n                <span b-ihflwcy5gt>Multiple cards together — common usage on a dashboard</span></div>\r\n            ");
                __builder2.OpenElement(22, "div");
                __builder2.AddAttribute(23, "class", "demo-button-row");
                __builder2.AddAttribute(24, "b-ihflwcy5gt");
                // Four cards share one demo-button-row div, so their layout side by side comes
                // from that container's styles.
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.MetricCard>(25);
                __builder2.AddAttribute(26, "Title", "Today");
                __builder2.AddAttribute(27, "Value", "540.00");
                __builder2.AddAttribute(28, "IconClass", "brilalin-time");
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(29, "\r\n                ");
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.MetricCard>(30);
                __builder2.AddAttribute(31, "Title", "Week");
                __builder2.AddAttribute(32, "Value", "3,210.00");
                __builder2.AddAttribute(33, "IconClass", "brilalin-calendar");
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(34, "\r\n                ");
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.MetricCard>(35);
                __builder2.AddAttribute(36, "Title", "Month");
                __builder2.AddAttribute(37, "Value", "12,540.00");
                __builder2.AddAttribute(38, "IconClass", "brilalin-dollar");
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(39, "\r\n                ");
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.MetricCard>(40);
                __builder2.AddAttribute(41, "Title", "Year");
                __builder2.AddAttribute(42, "Value", "178,920.00");
                __builder2.AddAttribute(43, "IconClass", "brilalin-arrow-progress");
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(44, "\r\n\r\n        ");
                __builder2.OpenElement(45, "div");
                __builder2.AddAttribute(46, "class", "demo-section");
                __builder2.AddAttribute(47, "b-ihflwcy5gt");
                __builder2.AddMarkupContent(48, "<div class=\"demo-section-header\" b-ihflwcy5gt><h3 b-ihflwcy5gt>No icon</h3>\r\n                <span b-ihflwcy5gt>Without IconClass the icon slot is left empty</span></div>\r\n            ");
                __builder2.OpenElement(49, "div");
                __builder2.AddAttribute(50, "class", "demo-button-row");
                __builder2.AddAttribute(51, "b-ihflwcy5gt");
                // No IconClass is set here, so MetricCard receives only Title and Value, which is
                // the case the header text describes.
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.MetricCard>(52);
                __builder2.AddAttribute(53, "Title", "Pending invoices");
                __builder2.AddAttribute(54, "Value", "0.00");
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(55, "\r\n\r\n        ");
                __builder2.OpenElement(56, "div");
                __builder2.AddAttribute(57, "class", "demo-section");
                __builder2.AddAttribute(58, "b-ihflwcy5gt");
                __builder2.AddMarkupContent(59, "<div class=\"demo-section-header\" b-ihflwcy5gt><h3 b-ihflwcy5gt>Long content</h3>\r\n                <span b-ihflwcy5gt>Behaviour with a long label</span></div>\r\n            ");
                __builder2.OpenElement(60, "div");
                __builder2.AddAttribute(61, "class", "demo-button-row");
                __builder2.AddAttribute(62, "b-ihflwcy5gt");
                // The longest Title on the page, paired with a short value, so it shows how the
                // card handles label length.
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.MetricCard>(63);
                __builder2.AddAttribute(64, "Title", "Average revenue per active subscriber");
                __builder2.AddAttribute(65, "Value", "42.50");
                __builder2.AddAttribute(66, "IconClass", "brilalin-user");
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
            }
            ));
            // Closes the ShowcaseSection opened at sequence 0. This must be the builder's last
            // call so the component's frame is balanced.
            __builder.CloseComponent();
        }
    }
}
