/*
 * Demonstrates the Panel container twice within a ShowcaseSection. The first has only a Title and
 * body content. The second adds an IconClass and a ToolbarActions fragment containing a small
 * link-style Refresh button. Each slot of Panel is filled by a separate RenderFragment parameter,
 * so the body and the toolbar are built by independent lambdas that run when Panel renders them.
 * There is no state here, and the Refresh button is given no click handler.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases;

public class PanelShowcase : ComponentBase {
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder) {
        __builder.OpenComponent<TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases.ShowcaseSection>(0);
        __builder.AddComponentParameter(1, "Id", "panel");
        __builder.AddComponentParameter(2, "Title", "Panel");
        __builder.AddComponentParameter(3, "IsWip", true);
        __builder.AddAttribute(4, "Subtitle", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.AddContent(5, "Card-like container with a coloured header, optional icon, and toolbar slot");
        }
        ));
        __builder.AddAttribute(6, "Body", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenElement(7, "div");
            __builder2.AddAttribute(8, "class", "demo-section");
            __builder2.AddMarkupContent(9, "<div class=\"demo-section-header\"><h3>Basic</h3>\r\n                <span>Title + ChildContent</span></div>\r\n            ");
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Panel>(10);
            __builder2.AddComponentParameter(11, "Title", "Basic panel");
            // ChildContent is the parameter name Blazor uses for a component's body content, so
            // this fragment fills the panel body.
            __builder2.AddAttribute(12, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.AddMarkupContent(13, "<p class=\"m-0\">Body content goes here.</p>");
            }
            ));
            __builder2.CloseComponent();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(14, "\r\n\r\n        ");
            __builder2.OpenElement(15, "div");
            __builder2.AddAttribute(16, "class", "demo-section");
            __builder2.AddMarkupContent(17, "<div class=\"demo-section-header\"><h3>With icon and toolbar</h3>\r\n                <span>IconClass + ToolbarActions</span></div>\r\n            ");
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Panel>(18);
            __builder2.AddComponentParameter(19, "Title", "Server status");
            __builder2.AddComponentParameter(20, "IconClass", "fas fa-server");
            // ToolbarActions is a separate fragment parameter from the ChildContent set below.
            // Both must be added after OpenComponent and before CloseComponent on the same Panel,
            // and the order between them does not affect which slot each fills.
            __builder2.AddAttribute(21, "ToolbarActions", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Button.Button>(22);
                // Style and Size come from the Button enums; this example pairs the Link style
                // with the Small size for the toolbar action.
                __builder3.AddComponentParameter(23, "Style", TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle.Link);
                __builder3.AddComponentParameter(24, "Size", TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonSize.Small);
                __builder3.AddAttribute(25, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                    __builder4.AddContent(26, "Refresh");
                }
                ));
                __builder3.CloseComponent();
            }
            ));
            // Body content for the second panel, supplied alongside the toolbar fragment on the
            // same component.
            __builder2.AddAttribute(27, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.AddMarkupContent(28, "<p class=\"m-0\">All services are running normally.</p>");
            }
            ));
            __builder2.CloseComponent();
            __builder2.CloseElement();
        }
        ));
        __builder.CloseComponent();
    }
}
