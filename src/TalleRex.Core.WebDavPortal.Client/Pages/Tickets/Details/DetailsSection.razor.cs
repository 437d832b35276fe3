/*
 * Renders a read-only summary of one ticket. The first card holds a definition list with the
 * ticket number, board, type with optional subtype, contact, and created and updated times. A
 * second card with the description follows only when the description is not blank. All labels come
 * from LocalizationHelper keyed on DetailsSection. Ticket values are added as text content, so
 * they are encoded rather than parsed as markup.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebDavPortal.Dto.ConnectWise;
using TalleRex.Core.WebDavPortal.Shared.Helpers;

namespace TalleRex.Core.WebDavPortal.Client.Pages.Tickets.Details;

public class DetailsSection : ComponentBase
{
    /// <summary>
    /// Must be non-null before the first render, because every row reads it without a null check.
    /// </summary>
    [Parameter, EditorRequired] public TicketUi Ticket { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "details-section");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "card card-padded");
        builder.OpenElement(4, "dl");
        builder.AddAttribute(5, "class", "details-grid");

        builder.OpenElement(6, "div");
        builder.OpenElement(7, "dt");
        builder.AddContent(8, LocalizationHelper.Localize<DetailsSection>(this, "DtTicket", null));
        builder.CloseElement();
        builder.OpenElement(9, "dd");
        builder.AddAttribute(10, "class", "mono");
        // The "#" and the id are separate content frames, so an Id of 4512 shows as "#4512".
        builder.AddContent(11, "#");
        builder.AddContent(12, Ticket.Id);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(13, "div");
        builder.OpenElement(14, "dt");
        builder.AddContent(15, LocalizationHelper.Localize<DetailsSection>(this, "DtBoard", null));
        builder.CloseElement();
        builder.OpenElement(16, "dd");
        builder.AddContent(17, Ticket.Board);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(18, "div");
        builder.OpenElement(19, "dt");
        builder.AddContent(20, LocalizationHelper.Localize<DetailsSection>(this, "DtType", null));
        builder.CloseElement();
        builder.OpenElement(21, "dd");
        builder.AddContent(22, Ticket.Type);
        // The subtype is added after a middle dot only when it is non-empty, for example Type
        // "Service" and Subtype "Network" show as "Service · Network". The empty-string branch
        // keeps sequence 23 present in both cases.
        builder.AddContent(23, string.IsNullOrEmpty(Ticket.Subtype) ? "" : " · " + Ticket.Subtype);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(24, "div");
        builder.OpenElement(25, "dt");
        builder.AddContent(26, LocalizationHelper.Localize<DetailsSection>(this, "DtContact", null));
        builder.CloseElement();
        builder.OpenElement(27, "dd");
        builder.AddContent(28, Ticket.Contact);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(29, "div");
        builder.OpenElement(30, "dt");
        builder.AddContent(31, LocalizationHelper.Localize<DetailsSection>(this, "DtCreated", null));
        builder.CloseElement();
        builder.OpenElement(32, "dd");
        // LocalDateTime converts the offset to the local time zone of the running client, and "f"
        // uses the current culture's long date with short time pattern.
        builder.AddContent(33, Ticket.CreatedAt.LocalDateTime.ToString("f"));
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(34, "div");
        builder.OpenElement(35, "dt");
        builder.AddContent(36, LocalizationHelper.Localize<DetailsSection>(this, "DtUpdated", null));
        builder.CloseElement();
        builder.OpenElement(37, "dd");
        // Uses the same local-time conversion and "f" pattern as the created row, so the two times
        // can be compared directly.
        builder.AddContent(38, Ticket.UpdatedAt.LocalDateTime.ToString("f"));
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();

        // A null, empty or whitespace-only description skips the whole card, heading included.
        if (!string.IsNullOrWhiteSpace(Ticket.Description))
        {
            builder.OpenElement(39, "div");
            builder.AddAttribute(40, "class", "card card-padded");
            builder.OpenElement(41, "h4");
            builder.AddAttribute(42, "class", "h4");
            builder.AddAttribute(43, "style", "margin:0 0 8px;");
            builder.AddContent(44, LocalizationHelper.Localize<DetailsSection>(this, "Description", null));
            builder.CloseElement();
            builder.OpenElement(45, "p");
            builder.AddAttribute(46, "class", "details-description");
            // The description is encoded as text, so any markup in it shows literally instead of
            // rendering.
            builder.AddContent(47, Ticket.Description);
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
    }
}
