/*
 * Wraps ChildContent in a div whose class is form-control plus any extra classes from Class; a
 * null Class only leaves a trailing space in the class string.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Components.FormControls
{
    public class FormControl : ComponentBase
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }

        [Parameter] public string? Class { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", $"form-control {Class}");
            builder.AddContent(2, ChildContent);
            builder.CloseElement();
        }
    }
}
