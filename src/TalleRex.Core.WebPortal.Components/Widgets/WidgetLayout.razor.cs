/*
 * Renders a widget frame: a header with a fixed drag-handle element, the title and the caller's
 * header buttons, then a body holding BodyContent.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Components.Widgets;

public class WidgetLayout : ComponentBase
{
    [Inject]
    private CommonJS CommonJs { get; set; }

    [Parameter]
    public string Title { get; set; }

    [Parameter]
    public RenderFragment? HeaderContent { get; set; }

    [Parameter]
    public RenderFragment? BodyContent { get; set; }

    [Parameter]
    public string Class { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // Class is appended after "widget"; a null Class just leaves "widget ", because string
        // concatenation treats null as empty.
        builder.AddAttribute(1, "class", "widget " + Class);

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "widget__header widget__header--flex");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "widget__container widget__container--flex");
        // The drag handle is added as one fixed markup frame, so it is never diffed element by
        // element.
        builder.AddMarkupContent(6, "<div class=\"drag-handle\"><span class=\"brilalin-drag-handler\"></span></div>");
        builder.OpenElement(7, "h3");
        builder.AddAttribute(8, "class", "widget__header-title");
        builder.AddContent(9, Title);
        builder.CloseElement();
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "widget__header-buttons");
        // A null HeaderContent or BodyContent adds nothing and leaves its container div empty.
        builder.AddContent(12, HeaderContent);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "widget__body");
        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "widget__container");
        builder.AddContent(17, BodyContent);
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
    }
}
