/*
 * Renders one ticket as a row showing its id, its summary with board, type and activity meta,
 * status and priority badges, the assignee and a relative update time. Status and priority are
 * handed to TicketStatusBadge and TicketPriorityBadge, and the assignee's name to Avatar. A click
 * on the row reaches the parent as the ticket id through OnClick. BuildRenderTree reads Ticket's
 * members directly, so the parent must supply Ticket before the first render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebDavPortal.Client.Shared.Ui;
using TalleRex.Core.WebDavPortal.Dto.ConnectWise;
using TalleRex.Core.WebDavPortal.Shared.Helpers;

namespace TalleRex.Core.WebDavPortal.Client.Pages.Tickets;

public class TicketRow : ComponentBase
{
    /// <summary>
    /// The null! default only silences the nullable warning, and the render code dereferences
    /// Ticket without a null check.
    /// </summary>
    [Parameter] public TicketUi Ticket { get; set; } = null!;
    [Parameter] public EventCallback<int> OnClick { get; set; }

    /// <summary>
    /// Runs on every click on the row. It forwards Ticket.Id only when the parent bound OnClick,
    /// and otherwise returns a completed task, so the click has no effect.
    /// </summary>
    private Task HandleClick()
    {
        if (OnClick.HasDelegate)
            return OnClick.InvokeAsync(Ticket.Id);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Takes the first space-separated word, so "Ana Ruiz" gives "Ana". When the name is empty or
    /// only spaces, Split yields no entries, FirstOrDefault gives null, and the original string is
    /// returned unchanged.
    /// </summary>
    private static string FirstName(string name)
        => name.Split(' ', StringSplitOptions.RemoveEmptyEntries).FirstOrDefault() ?? name;

    /// <summary>
    /// Picks the first unit whose limit the age is under and truncates toward zero: 90 minutes
    /// gives HoursAgo with 1, and 2 days 20 hours gives DaysAgo with 2. Subtracting DateTimeOffset
    /// values compares instants, so the offset stored in when does not change the result. A time in
    /// the future gives a negative difference, lands in the minutes branch and passes a negative
    /// count.
    /// </summary>
    private string RelativeDate(DateTimeOffset when)
    {
        var diff = DateTimeOffset.UtcNow - when;
        if (diff.TotalMinutes < 60) return LocalizationHelper.LocalizeFormat(this, "MinutesAgo", (int)diff.TotalMinutes);
        if (diff.TotalHours < 24) return LocalizationHelper.LocalizeFormat(this, "HoursAgo", (int)diff.TotalHours);
        if (diff.TotalDays < 30) return LocalizationHelper.LocalizeFormat(this, "DaysAgo", (int)diff.TotalDays);
        // From 30 days on, an absolute date is shown in the viewer's local time using the current
        // culture's month names. The year is added only when it differs from the current local
        // year.
        return when.LocalDateTime.Year == DateTime.Now.Year
            ? when.LocalDateTime.ToString("MMM d")
            : when.LocalDateTime.ToString("MMM d, yyyy");
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        // The clickable class is added only when a parent handles clicks. The onclick handler is
        // attached either way, and HandleClick then does nothing.
        __builder.AddAttribute(1, "class", "ticket-row " + (OnClick.HasDelegate ? "ticket-row-clickable" : ""));
        __builder.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(2, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object) this, new System.Func<System.Threading.Tasks.Task>(HandleClick)));
        __builder.AddAttribute(3, "b-anfm7hru3j");
        __builder.OpenElement(4, "span");
        __builder.AddAttribute(5, "class", "mono ticket-id");
        __builder.AddAttribute(6, "b-anfm7hru3j");
        __builder.AddContent(7, "#");
        __builder.AddContent(8, Ticket.Id);
        __builder.CloseElement();
        __builder.AddMarkupContent(9, "\r\n\r\n    ");
        __builder.OpenElement(10, "div");
        __builder.AddAttribute(11, "class", "ticket-summary-col");
        __builder.AddAttribute(12, "b-anfm7hru3j");
        __builder.OpenElement(13, "div");
        __builder.AddAttribute(14, "class", "ticket-title");
        __builder.AddAttribute(15, "b-anfm7hru3j");
        __builder.AddContent(16, Ticket.Summary);
        __builder.CloseElement();
        __builder.AddMarkupContent(17, "\r\n        ");
        __builder.OpenElement(18, "div");
        __builder.AddAttribute(19, "class", "ticket-meta");
        __builder.AddAttribute(20, "b-anfm7hru3j");
        __builder.AddContent(21, Ticket.Board);
        // Each separator dot is written together with the item it comes before, so an empty type
        // or zero activity leaves no stray separator.
        if (!string.IsNullOrEmpty(Ticket.Type))
        {
            __builder.AddMarkupContent(22, "<span class=\"dot-sep\" b-anfm7hru3j>·</span>");
            __builder.AddContent(23, Ticket.Type);
        }
        // The comment icon and count appear only when the ticket has at least one activity entry.
        if (Ticket.Activity.Count > 0)
        {
            __builder.AddMarkupContent(24, "<span class=\"dot-sep\" b-anfm7hru3j>·</span>\r\n                <i class=\"fal fa-comment\" b-anfm7hru3j></i>\r\n                ");
            __builder.OpenElement(25, "span");
            __builder.AddAttribute(26, "b-anfm7hru3j");
            __builder.AddContent(27, Ticket.Activity.Count);
            __builder.CloseElement();
        }
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(28, "\r\n\r\n    ");
        __builder.OpenElement(29, "div");
        __builder.AddAttribute(30, "class", "col-status");
        __builder.AddAttribute(31, "b-anfm7hru3j");
        __builder.OpenComponent<TicketStatusBadge>(32);
        __builder.AddComponentParameter(33, "Status", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<TalleRex.Core.WebDavPortal.Dto.ConnectWise.TicketStatusUi>(Ticket.Status));
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.AddMarkupContent(34, "\r\n\r\n    ");
        __builder.OpenElement(35, "div");
        __builder.AddAttribute(36, "class", "col-priority");
        __builder.AddAttribute(37, "b-anfm7hru3j");
        __builder.OpenComponent<TicketPriorityBadge>(38);
        __builder.AddComponentParameter(39, "Priority", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<TalleRex.Core.WebDavPortal.Dto.ConnectWise.TicketPriorityUi>(Ticket.Priority));
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.AddMarkupContent(40, "\r\n\r\n    ");
        __builder.OpenElement(41, "div");
        __builder.AddAttribute(42, "class", "col-assigned");
        __builder.AddAttribute(43, "b-anfm7hru3j");
        // With no assignee, the column shows the localized "Unassigned" text instead of an avatar
        // and name.
        if (Ticket.AssignedTo != null)
        {
            __builder.OpenComponent<Avatar>(44);
            __builder.AddComponentParameter(45, "Name", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Ticket.AssignedTo.Name));
            __builder.AddComponentParameter(46, "Size", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(24));
            __builder.CloseComponent();
            __builder.AddMarkupContent(47, "\r\n            ");
            __builder.OpenElement(48, "span");
            __builder.AddAttribute(49, "class", "assigned-name");
            __builder.AddAttribute(50, "b-anfm7hru3j");
            // The avatar gets the full name, while the text beside it shows only the first word.
            __builder.AddContent(51, FirstName(Ticket.AssignedTo.Name));
            __builder.CloseElement();
        }
        else
        {
            __builder.OpenElement(52, "span");
            __builder.AddAttribute(53, "class", "unassigned");
            __builder.AddAttribute(54, "b-anfm7hru3j");
            __builder.AddContent(55, LocalizationHelper.Localize(this, "Unassigned"));
            __builder.CloseElement();
        }
        __builder.CloseElement();
        __builder.AddMarkupContent(56, "\r\n\r\n    ");
        __builder.OpenElement(57, "div");
        __builder.AddAttribute(58, "class", "col-updated");
        __builder.AddAttribute(59, "b-anfm7hru3j");
        // The relative text is computed at render time, so "5 minutes ago" stays as shown until
        // the component renders again.
        __builder.AddContent(60, RelativeDate(Ticket.UpdatedAt));
        __builder.CloseElement();
        __builder.CloseElement();
    }
}
