/*
 * Lays out body content as an input group. Unless trailing content is disabled, it appends a text
 * box built from TrailingContent, optionally followed by a second trailing fragment.
 */
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Components.FormControls;

public class TrailingWrapper : ComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "input-group " + Class);
        __builder.AddContent(2, Body);
        // IsTrailingContentDisabled hides both trailing parts but still renders the body.
        if (!IsTrailingContentDisabled)
        {
            if (TrailingContent != null)
            {
                __builder.OpenElement(3, "div");
                // When SecondTrailingContent is present, this box also gets input-group-prepend so
                // it joins the fragment that follows.
                __builder.AddAttribute(4, "class", "input-group-append " + ((SecondTrailingContent != null) ? "input-group-prepend" : string.Empty));
                __builder.OpenElement(5, "span");
                // Example with the defaults: "input-group-text bg-transparent border-left-0". With
                // IsBgTransparent false the middle class becomes an empty string.
                __builder.AddAttribute(6, "class", "input-group-text " + (IsBgTransparent ? "bg-transparent" : string.Empty) + " border-left-0");
                __builder.AddContent(7, TrailingContent);
                __builder.CloseElement();
                __builder.CloseElement();
            }
            // The second fragment is rendered bare, with no wrapping span, and only when the first
            // trailing part exists.
            if (TrailingContent != null && SecondTrailingContent != null)
            {
                __builder.AddContent(8, SecondTrailingContent);
            }
        }
        __builder.CloseElement();
    }

    [Parameter]
    [EditorRequired]
    public RenderFragment Body { get; set; }

    [Parameter]
    [EditorRequired]
    public RenderFragment TrailingContent { get; set; }

    [Parameter]
    public RenderFragment SecondTrailingContent { get; set; }

    [Parameter]
    public bool IsTrailingContentDisabled { get; set; }

    [Parameter]
    public string Class { get; set; } = "d-flex";

    [Parameter]
    public bool IsBgTransparent { get; set; } = true;
}
