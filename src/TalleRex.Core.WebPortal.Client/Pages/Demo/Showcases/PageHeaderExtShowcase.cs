/*
 * Renders one PageHeaderExt example inside a ShowcaseSection marked IsWip. The header receives
 * only a Control constant; no title or icon is passed, so any heading text or icon it shows is
 * derived by PageHeaderExt from that constant. The caption above it spells out the constant name
 * as literal markup, so swapping the constant means editing the caption text as well.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases;

public class PageHeaderExtShowcase : ComponentBase {
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder) {
        __builder.OpenComponent<TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases.ShowcaseSection>(0);
        __builder.AddComponentParameter(1, "Id", "page-header-ext");
        __builder.AddComponentParameter(2, "Title", "PageHeaderExt");
        __builder.AddComponentParameter(3, "IsWip", true);
        __builder.AddAttribute(4, "Subtitle", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.AddContent(5, "Page header that pulls Title + Icon from a Control constant");
        }
        ));
        __builder.AddAttribute(6, "Body", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenElement(7, "div");
            __builder2.AddAttribute(8, "class", "demo-section");
            __builder2.AddMarkupContent(9, "<div class=\"demo-section-header\"><h3>Default</h3>\r\n                <span>Control=\"Control.DocumentationPhotoGallery_Index\"</span></div>\r\n            ");
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Client.Shared.FormGroups.PageHeaderExt>(10);
            // The constant itself is passed as the parameter value; the caption text is plain
            // markup and is not linked to this value.
            __builder2.AddComponentParameter(11, "Control", TalleRex.Core.WebPortal.Shared.Consts.Control.DocumentationPhotoGallery_Index);
            __builder2.CloseComponent();
            __builder2.CloseElement();
        }
        ));
        __builder.CloseComponent();
    }
}
