/*
 * Renders a collapsible section by wrapping a CollapsedPanel and handing it a header fragment
 * built from Title and a body fragment that puts an optional Hint paragraph before Body. The
 * Collapsed value and CollapsedChanged callback pass straight through, so a parent can bind the
 * collapsed state two-way.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.Shared
{
    public class CollapsibleSection : ComponentBase
    {
        /// <summary>
        /// Id seeds HeadingId, the id given to the title span.
        /// </summary>
        [Parameter, EditorRequired]
        public required string Id { get; set; }

        [Parameter, EditorRequired]
        public required RenderFragment Title { get; set; }

        [Parameter]
        public RenderFragment? Hint { get; set; }

        [Parameter]
        public RenderFragment? Body { get; set; }

        [Parameter]
        public string? Class { get; set; }

        /// <summary>BEM‑style root prefix. Defaults to <c>azs</c>.</summary>
        [Parameter]
        public string Prefix { get; set; } = "azs";

        [Parameter]
        public bool Collapsed { get; set; }

        [Parameter]
        public EventCallback<bool> CollapsedChanged { get; set; }

        /// <summary>
        /// For example, an Id of "cost" yields "cost-heading".
        /// </summary>
        private string HeadingId => Id + "-heading";
        /// <summary>
        /// With the default prefix and Class "wide", this gives "azs-section
        /// azs-section--collapsible wide"; a null or whitespace Class adds nothing.
        /// </summary>
        private string SectionClass => Prefix + "-section " + Prefix + "-section--collapsible" + (string.IsNullOrWhiteSpace(Class) ? string.Empty : " " + Class);

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CollapsedPanel>(0);
            builder.AddComponentParameter(1, "Class", SectionClass);
            builder.AddComponentParameter(2, "BodyClass", Prefix + "-section-body");
            builder.AddComponentParameter(3, "Bordered", false);
            builder.AddComponentParameter(4, "Collapsed", Collapsed);
            // Wraps the parent's callback with this component as the receiver.
            builder.AddComponentParameter(5, "CollapsedChanged", EventCallback.Factory.Create<bool>(this, CollapsedChanged));

            RenderFragment header = headerBuilder =>
            {
                headerBuilder.OpenElement(7, "span");
                headerBuilder.AddAttribute(8, "class", Prefix + "-section-title");
                headerBuilder.AddAttribute(9, "id", HeadingId);
                headerBuilder.AddContent(10, Title);
                headerBuilder.CloseElement();
            };
            // Header and Body are passed as render fragments, so their content is built only when
            // CollapsedPanel renders them.
            builder.AddAttribute(6, "Header", header);

            RenderFragment body = bodyBuilder =>
            {
                // When Hint is null no hint paragraph is emitted and only Body is rendered.
                if (Hint != null)
                {
                    bodyBuilder.OpenElement(12, "p");
                    bodyBuilder.AddAttribute(13, "class", Prefix + "-section-hint");
                    bodyBuilder.AddContent(14, Hint);
                    bodyBuilder.CloseElement();
                }
                bodyBuilder.AddContent(15, Body);
            };
            builder.AddAttribute(11, "Body", body);

            builder.CloseComponent();
        }
    }
}
