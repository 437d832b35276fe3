/*
 * Renders one demo panel: a section element, a header holding the title and an optional subtitle,
 * and a body div holding the supplied content. Id and Title are required parameters that default
 * to empty strings, so the section still renders when a caller omits them.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases
{
    public class ShowcaseSection : ComponentBase
    {
        [Parameter, EditorRequired]
        public string Id { get; set; } = "";

        [Parameter, EditorRequired]
        public string Title { get; set; } = "";

        [Parameter]
        public RenderFragment? Subtitle { get; set; }

        [Parameter]
        public RenderFragment? Body { get; set; }

        [Parameter]
        public bool IsWip { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "section");
            // The id attribute lets other parts of the page link or scroll to this section.
            __builder.AddAttribute(1, "id", Id);
            __builder.AddAttribute(2, "class", "demo-component-panel");
            // The title appears both as visible text and in a data-name attribute, so script or
            // CSS can pick the panel by name.
            __builder.AddAttribute(3, "data-name", Title);
            __builder.OpenElement(4, "header");
            __builder.AddAttribute(5, "class", "demo-panel-header");
            __builder.OpenElement(6, "strong");
            __builder.AddContent(7, Title);
            __builder.CloseElement();
            // The subtitle span is added only when a fragment is supplied, leaving the header with
            // just the title otherwise.
            if (Subtitle != null)
            {
                __builder.OpenElement(8, "span");
                __builder.AddContent(9, Subtitle);
                __builder.CloseElement();
            }
            __builder.CloseElement();
            // This whitespace keeps a gap between the header and the body, as in the written
            // markup.
            __builder.AddMarkupContent(10, "\r\n    ");
            __builder.OpenElement(11, "div");
            __builder.AddAttribute(12, "class", "demo-panel-body");
            __builder.AddContent(13, Body);
            __builder.CloseElement();
            __builder.CloseElement();
        }
    }
}
