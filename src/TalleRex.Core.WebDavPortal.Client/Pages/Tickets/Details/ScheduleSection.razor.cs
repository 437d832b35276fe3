using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.ConnectWise;
using System;
using System.Threading.Tasks;

namespace TalleRex.Core.WebDavPortal.Client.Pages.Tickets.Details;

/// <summary>
/// The ticket detail's visit schedule block with its reschedule and cancel actions.
/// </summary>
public partial class ScheduleSection : ComponentBase
{
    [Parameter][EditorRequired] public TicketUi Ticket { get; set; } = null!;
    [Parameter] public bool ReadOnly { get; set; }
    [Parameter] public EventCallback OnClear { get; set; }
    [Inject] private IConnectWiseTicketsController Api { get; set; } = null!;

    private bool _busy;
    // The reschedule link is looked up (keyed off the ticket's id) rather than
    // carried on the ticket's overview.
    private string _rescheduleUrl;
    private int _rescheduleLookedUpFor;

    private static bool CanCancel(TicketScheduleUi sched)
    {
        if (sched.Done) return false;
        // An undated visit (window still to arrange) is cancellable too — only a visit
        // whose date is already gone is locked in.
        return sched.Date is not { } date || date >= DateOnly.FromDateTime(DateTime.Today);
    }

    protected override async Task OnParametersSetAsync()
    {
        // The lookup runs once per ticket id. Later parameter sets for the same ticket keep the
        // link already fetched.
        if (Ticket.Id == _rescheduleLookedUpFor) return;

        _rescheduleLookedUpFor = Ticket.Id;
        // Cleared first so a link fetched for the previous ticket never shows on this one.
        _rescheduleUrl = null;
        // The link is fetched only when the actions block will render, which uses the same
        // ReadOnly and CanCancel test.
        if (ReadOnly || Ticket.Schedule is not { } sched || !CanCancel(sched)) return;

        try
        {
            var id = Ticket.Id;
            var link = await Api.GetRescheduleLink(id);
            if (id == _rescheduleLookedUpFor) _rescheduleUrl = link?.Url;
        }
        catch (Exception ex)
        {
            // A failed lookup only hides the reschedule button. Cancel stays available.
            Console.Error.WriteLine($"Ticket {Ticket.Id}: could not look up the reschedule link: {ex.Message}");
        }
    }

    private async Task ClearAsync()
    {
        _busy = true;
        try { await OnClear.InvokeAsync(); }
        finally { _busy = false; }
    }
}
