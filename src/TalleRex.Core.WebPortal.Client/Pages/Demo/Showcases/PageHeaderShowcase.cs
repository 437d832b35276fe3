/*
 * Shows PageHeader twice inside one ShowcaseSection: once with both Title and IconClass, and once
 * with Title alone. The two renders contrast the header with and without a leading icon. No state
 * or callbacks are involved, so every render produces the same tree.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormGroups;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases;

public class PageHeaderShowcase : ComponentBase {
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder) {
        __builder.OpenComponent<TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases.ShowcaseSection>(0);
        __builder.AddComponentParameter(1, "Id", "page-header");
        __builder.AddComponentParameter(2, "Title", "PageHeader");
        __builder.AddComponentParameter(3, "IsWip", true);
        __builder.AddAttribute(4, "Subtitle", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.AddContent(5, "H3 page heading with optional leading icon");
        }
        ));
        __builder.AddAttribute(6, "Body", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenElement(7, "div");
            __builder2.AddAttribute(8, "class", "demo-section");
            __builder2.AddMarkupContent(9, "<div class=\"demo-section-header\"><h3>With icon</h3>\r\n                <span>IconClass + Title</span></div>\r\n            ");
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.PageHeader>(10);
            __builder2.AddComponentParameter(11, "Title", "Subscriptions");
            // IconClass is passed as a plain string. Nothing here checks that a style with that
            // class name is loaded, so the icon's appearance depends entirely on the page's
            // styles.
            __builder2.AddComponentParameter(12, "IconClass", "brilalin-subscriptions");
            __builder2.CloseComponent();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(13, "\r\n\r\n        ");
            __builder2.OpenElement(14, "div");
            __builder2.AddAttribute(15, "class", "demo-section");
            __builder2.AddMarkupContent(16, "<div class=\"demo-section-header\"><h3>Title only</h3>\r\n                <span>No IconClass — text-only header</span></div>\r\n            ");
            // Only Title is set, so IconClass keeps whatever default PageHeader gives it. This is
            // the text-only case the caption describes.
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.PageHeader>(17);
            __builder2.AddComponentParameter(18, "Title", "Settings");
            __builder2.CloseComponent();
            __builder2.CloseElement();
        }
        ));
        __builder.CloseComponent();
    }
}
