/*
 * Renders a pill span whose CSS class and text both come from Status, with a decorative dot span
 * before the text. Both mappings are worked out again on every render from the current Status.
 */
using Microsoft.AspNetCore.Components;

using TalleRex.Core.WebDavPortal.Dto.ConnectWise;
using TalleRex.Core.WebDavPortal.Shared.Helpers;

namespace TalleRex.Core.WebDavPortal.Client.Pages.Tickets;

/// <summary>
/// Pill-style status badge. Maps TicketStatusUi to a CSS class and a
/// localized label.
/// </summary>
public class TicketStatusBadge : ComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder
        __builder)
    {
        __builder.OpenElement(0, "span");
        __builder.AddAttribute(1, "class", "pill " + _css);
        __builder.AddAttribute(2, "b-jefmpfqabr");
        __builder.AddMarkupContent(3, "<span class=\"dot\" b-jefmpfqabr></span>\r\n    ");
        __builder.AddContent(4, _label);
        __builder.CloseElement();
    }

    /// <summary>
    /// Takes the enum's zero value when the parent does not set it.
    /// </summary>
    [Parameter]
    public TicketStatusUi Status { get; set; }

    /// <summary>
    /// Values outside the six named statuses, such as an undefined value cast from an integer,
    /// reuse the "new" styling.
    /// </summary>
    private string _css => Status switch
    {
        TicketStatusUi.New => "new",
        TicketStatusUi.InProgress => "progress",
        TicketStatusUi.Scheduled => "scheduled",
        TicketStatusUi.Waiting => "waiting",
        TicketStatusUi.Resolved => "resolved",
        TicketStatusUi.Closed => "closed",
        _ => "new"
    };

    /// <summary>
    /// Unmatched values show Status.ToString(), so an undefined value 42 renders as "42" with the
    /// "new" styling.
    /// </summary>
    private string _label => Status switch
    {
        TicketStatusUi.New => LocalizationHelper.Localize<TicketStatusBadge>(this, "StatusNew"),
        TicketStatusUi.InProgress => LocalizationHelper.Localize<TicketStatusBadge>(this, "StatusInProgress"),
        TicketStatusUi.Scheduled => LocalizationHelper.Localize<TicketStatusBadge>(this, "StatusScheduled"),
        TicketStatusUi.Waiting => LocalizationHelper.Localize<TicketStatusBadge>(this, "StatusWaiting"),
        TicketStatusUi.Resolved => LocalizationHelper.Localize<TicketStatusBadge>(this, "StatusResolved"),
        TicketStatusUi.Closed => LocalizationHelper.Localize<TicketStatusBadge>(this, "StatusClosed"),
        _ => Status.ToString()
    };
}
