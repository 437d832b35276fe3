/*
 * Renders a page header div holding an optional icon and the Title as an h3 heading.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Components.FormGroups
{
    public class PageHeader : ComponentBase
    {
        [Parameter, EditorRequired]
        public string Title { get; set; } = null!;

        [Parameter]
        public string? IconClass { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "cynedex-page-header");
            builder.AddAttribute(2, "b-6tcpjkd707");
            // The icon span and its i element are emitted only for a non-empty IconClass, which
            // becomes the i element's class; otherwise the header holds only the title.
            if (!string.IsNullOrEmpty(IconClass))
            {
                builder.OpenElement(3, "span");
                builder.AddAttribute(4, "class", "cynedex-page-header__icon");
                builder.AddAttribute(5, "b-6tcpjkd707");
                builder.OpenElement(6, "i");
                builder.AddAttribute(7, "class", IconClass);
                builder.AddAttribute(8, "b-6tcpjkd707");
                builder.CloseElement();
                builder.CloseElement();
            }
            // EditorRequired only flags a missing Title while editing; at run time an unset Title
            // renders an empty heading.
            builder.OpenElement(9, "h3");
            builder.AddAttribute(10, "class", "cynedex-page-header__title");
            builder.AddAttribute(11, "b-6tcpjkd707");
            builder.AddContent(12, Title);
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
