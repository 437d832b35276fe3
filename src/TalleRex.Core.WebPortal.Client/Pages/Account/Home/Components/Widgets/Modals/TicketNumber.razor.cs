using Microsoft.AspNetCore.Components;
using System;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets.Modals
{
    /// <summary>
    /// Renders a ticket ID either as a clickable link (when BaseTicketsUrl is set,
    /// replacing [TICKET_NUMBER] placeholder) or as plain text (when BaseTicketsUrl is null or empty).
    /// </summary>
    public class TicketNumber : ComponentBase
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder)
        {
            // The plain-text and link branches use disjoint sequence numbers (0–5 and 6–14), so
            // switching between them rebuilds the subtree instead of mismatching frames.
            if (string.IsNullOrEmpty(BaseTicketsUrl))
            {
                // Render as plain text
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "ticket-id");
                builder.AddMarkupContent(2, "<span class=\"label\">#</span>\r\n        ");
                builder.OpenElement(3, "span");
                builder.AddAttribute(4, "class", "id-val");
                builder.AddContent(5, TicketId);
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                // Render as a link
                builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.LinkButton>(6);
                builder.AddComponentParameter(7, "Url", BaseTicketsUrl?.Replace("[TICKET_NUMBER]", TicketId ?? string.Empty) ?? string.Empty);
                builder.AddComponentParameter(8, "Class", "ticket-id");
                builder.AddComponentParameter(9, "Target", "_blank");
                builder.AddAttribute(10, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((builder2) => {
                    builder2.AddMarkupContent(11, "<span class=\"label\">#</span>\r\n        ");
                    builder2.OpenElement(12, "span");
                    builder2.AddAttribute(13, "class", "id-val");
                    builder2.AddContent(14, TicketId);
                    builder2.CloseElement();
                }));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// The ticket ID to display
        /// </summary>
        [Parameter]
        public string TicketId { get; set; }

        /// <summary>
        /// Optional base URL for creating a link. Use [TICKET_NUMBER] as placeholder.
        /// If null or empty, the ticket ID is rendered as plain text.
        /// </summary>
        [Parameter]
        public string BaseTicketsUrl { get; set; }
    }
}
