/*
 * Renders ticket activity as one activity-feed div. Items is sorted by When, oldest first, on
 * every render, and each entry goes to an ActivityItem child as its Item parameter. The sort
 * builds a new sequence and leaves the Items list unchanged.
 */
using System; using System.Collections.Generic;
using System.Linq;

using Microsoft.AspNetCore.Components;

using TalleRex.Core.WebDavPortal.Client.Shared.Ui;
using TalleRex.Core.WebDavPortal.Dto.ConnectWise;
using TalleRex.Core.WebDavPortal.Shared.Helpers;

namespace TalleRex.Core.WebDavPortal.Client.Pages.Tickets.Details;

/// <summary>
/// Timeline of ticket activity, oldest first.
/// </summary>
public class ActivityFeed : ComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder
        __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "activity-feed");
        __builder.AddAttribute(2, "b-yx25l557yh");
        // OrderBy is a stable sort, so entries with the same When keep the order they had in
        // Items.
        foreach (TicketActivityUi item in System.Linq.Enumerable.OrderBy(Items,
                i => i.When))
        {
            __builder.OpenComponent<ActivityItem>(3);
            __builder.AddComponentParameter(4, "Item", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(item));
            __builder.CloseComponent();
        }
        __builder.CloseElement();
    }

    /// <summary>
    /// Defaults to an empty array, so a parent that sets nothing gets an empty container; an
    /// explicit null would make OrderBy throw.
    /// </summary>
    [Parameter]
    public IReadOnlyList<TicketActivityUi> Items { get; set; } = Array.Empty<TicketActivityUi>();
}
