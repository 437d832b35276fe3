/*
 * Renders a flex row with a bold label on the left and the caller's Body filling the rest of the
 * width. The outer div's classes combine WidthClass, which defaults to w-50, with Class; a null
 * Class leaves only a trailing space in the class string.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Components.FormControls
{
    public class FlexLabel : ComponentBase
    {
        [Parameter] public RenderFragment? Body { get; set; }

        [Parameter] public string? Class { get; set; }

        [Parameter] [EditorRequired] public string Label { get; set; } = string.Empty;

        [Parameter] public string WidthClass { get; set; } = "w-50";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", $"d-flex {WidthClass} {Class}");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "pr-1");

            builder.OpenElement(4, "strong");
            builder.AddContent(5, Label);
            builder.CloseElement();

            builder.CloseElement();

            // Whitespace text between the label div and the body div; the sequence numbers around
            // it must stay unique and increasing so Blazor's diff can match frames between
            // renders.
            builder.AddMarkupContent(6, "\r\n    ");

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "flex-grow-1");
            builder.AddContent(9, Body);
            builder.CloseElement();

            builder.CloseElement();
        }
    }
}
