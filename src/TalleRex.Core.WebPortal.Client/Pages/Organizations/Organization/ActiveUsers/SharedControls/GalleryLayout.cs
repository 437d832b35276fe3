/*
 * Renders one div that wraps the caller's child content and gives it the active-user-gallery class
 * plus any extra classes passed in.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls
{
    public class GalleryLayout : ComponentBase
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }
        [Parameter] public string CssClass { get; set; } = "";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The sequence numbers are fixed literals so the renderer can match these frames
            // across re-renders.
            builder.OpenElement(0, "div");
            // With the default empty CssClass the value becomes "active-user-gallery " with a
            // trailing space, which browsers ignore when splitting class names.
            builder.AddAttribute(1, "class", "active-user-gallery " + CssClass);
            builder.AddAttribute(2, "b-t9y0oazd4u");
            builder.AddContent(3, ChildContent);
            builder.CloseElement();
        }
    }
}
