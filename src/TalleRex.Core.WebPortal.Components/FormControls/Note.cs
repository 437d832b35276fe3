/*
 * Renders Text as muted helper text, in a small element by default or in a paragraph when IsSmall
 * is false, with Class appended after text-muted.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Components.FormControls
{
    public class Note : ComponentBase
    {
        [Parameter] public string? Text { get; set; }

        [Parameter] public string? Class { get; set; }

        [Parameter] public bool IsSmall { get; set; } = true;

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // The two branches use different sequence numbers, so switching IsSmall makes Blazor
            // replace the element instead of patching it.
            if (IsSmall)
            {
                __builder.OpenElement(0, "small");
                __builder.AddAttribute(1, "class", "text-muted " + Class);
                __builder.AddContent(2, Text);
                __builder.CloseElement();
                return;
            }

            __builder.OpenElement(3, "p");
            __builder.AddAttribute(4, "class", "text-muted " + Class);
            __builder.AddContent(5, Text);
            __builder.CloseElement();
        }
    }
}
