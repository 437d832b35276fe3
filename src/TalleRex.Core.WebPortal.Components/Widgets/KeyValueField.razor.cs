/*
 * Renders one labelled data line: the key in a paragraph, and the value either as a status span
 * or, by default, as a value paragraph, chosen by IsStatus.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Components.Widgets;

public class KeyValueField : ComponentBase
{
    [Parameter]
    public string Key { get; set; }

    [Parameter]
    public string Value { get; set; }

    [Parameter]
    public bool IsStatus { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "company-data-line");

        builder.OpenElement(2, "p");
        builder.AddAttribute(3, "class", "company-data-line__key");
        builder.AddContent(4, Key);
        builder.CloseElement();

        // The two branches use separate sequence numbers, so when IsStatus flips, the Blazor diff
        // replaces the element rather than patching a span into a p.
        if (IsStatus)
        {
            builder.OpenElement(5, "span");
            builder.AddAttribute(6, "class", "company-data-line__status");
            builder.AddContent(7, Value);
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(8, "p");
            builder.AddAttribute(9, "class", "company-data-line__value");
            builder.AddContent(10, Value);
            builder.CloseElement();
        }

        builder.CloseElement();
    }
}
