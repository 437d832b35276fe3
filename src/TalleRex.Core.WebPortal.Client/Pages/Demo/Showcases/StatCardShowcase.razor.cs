/*
 * Builds a ShowcaseSection for the StatCard component with two demo sections: one card on its own
 * and a row of four cards. Every card gets Title, Value and Icon as string literals, so the
 * showcase holds no state and each render produces the same tree. The sections are plain div
 * elements with fixed CSS classes, placed inside the Body fragment of ShowcaseSection.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.RenderTree;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Client.Pages.Demo;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases
{
public class StatCardShowcase : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<ShowcaseSection>(0);
            __builder.AddComponentParameter(1, "Id", "stat-card");
            __builder.AddComponentParameter(2, "Title", "StatCard");
            // IsWip is passed as true, as in the SpinnerWrapper and Steps showcases; what
            // ShowcaseSection does with it is up to that component.
            __builder.AddComponentParameter(3, "IsWip", true);
            __builder.AddAttribute(4, "Subtitle", (RenderFragment)((__builder2) => {
                // Unlike the other showcases, the subtitle is added with AddMarkupContent, so the
                // string is inserted as raw markup instead of escaped text.
                __builder2.AddMarkupContent(5, "KPI-style tile — title, value, icon");
            }
            ));
            __builder.AddAttribute(6, "Body", (RenderFragment)((__builder2) => {
                __builder2.OpenElement(7, "div");
                __builder2.AddAttribute(8, "class", "demo-section");
                __builder2.AddMarkupContent(9, "<div class=\"demo-section-header\"><h3>Single</h3>\r\n                <span>Title + Value + Icon</span></div>\r\n            ");
                __builder2.OpenElement(10, "div");
                __builder2.AddAttribute(11, "class", "demo-card-row");
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.StatCard.StatCard>(12);
                __builder2.AddComponentParameter(13, "Title", "Active users");
                // Value is a preformatted string, so the thousands separator in 1,284 is part of
                // the literal and is not applied by any culture setting.
                __builder2.AddComponentParameter(14, "Value", "1,284");
                // Icon takes CSS class names, here a Font Awesome solid icon class.
                __builder2.AddComponentParameter(15, "Icon", "fas fa-users");
                __builder2.CloseComponent();
                // The two CloseElement calls end the card row and then the first demo-section div.
                // Each Open must be matched by one Close in reverse order, or the render tree is
                // malformed.
                __builder2.CloseElement();
                __builder2.CloseElement();
                // Whitespace between the sections is kept as markup text, so the rendered spacing
                // matches the layout written in the template.
                __builder2.AddMarkupContent(16, "\r\n\r\n        ");
                __builder2.OpenElement(17, "div");
                __builder2.AddAttribute(18, "class", "demo-section");
                __builder2.AddMarkupContent(19, "<div class=\"demo-section-header\"><h3>Row of cards</h3>\r\n                <span>Common dashboard usage</span></div>\r\n            ");
                __builder2.OpenElement(20, "div");
                __builder2.AddAttribute(21, "class", "demo-card-row");
                // The four cards below share one demo-card-row container. Each is a separate
                // component instance with its own sequence number, so Blazor treats them as
                // distinct positions when diffing.
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.StatCard.StatCard>(22);
                __builder2.AddComponentParameter(23, "Title", "Tickets");
                __builder2.AddComponentParameter(24, "Value", "42");
                __builder2.AddComponentParameter(25, "Icon", "fas fa-ticket-alt");
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(26, "\r\n                ");
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.StatCard.StatCard>(27);
                __builder2.AddComponentParameter(28, "Title", "Servers");
                __builder2.AddComponentParameter(29, "Value", "17");
                __builder2.AddComponentParameter(30, "Icon", "fas fa-server");
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(31, "\r\n                ");
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.StatCard.StatCard>(32);
                __builder2.AddComponentParameter(33, "Title", "Mailboxes");
                __builder2.AddComponentParameter(34, "Value", "3,210");
                __builder2.AddComponentParameter(35, "Icon", "fas fa-envelope");
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(36, "\r\n                ");
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.StatCard.StatCard>(37);
                __builder2.AddComponentParameter(38, "Title", "Storage");
                // A percentage is passed the same way as a count: StatCard receives text, not a
                // number.
                __builder2.AddComponentParameter(39, "Value", "64%");
                __builder2.AddComponentParameter(40, "Icon", "fas fa-hdd");
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
            }
            ));
            __builder.CloseComponent();
        }
    }
}
