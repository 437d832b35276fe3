/*
 * Lets the holder of an invitation token book or reschedule an appointment slot, or escalate
 * instead of booking. On start it resolves the browser time zone, notes whether the route ends in
 * /join, then loads the invitation; an active invitation goes on to fetch calendar slots, which
 * are kept only if in the future, sorted, and grouped into local dates. Booking and escalating
 * both store an outcome in the injected confirmation state before navigating to the thank-you
 * page. When the calendar fetch or a booking fails, the invitation is fetched again so that a link
 * that has gone inactive is shown instead of a generic error.
 */
using System.Data;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebDavPortal.Client.Helpers;
using TalleRex.Core.WebDavPortal.Client.Services;
using TalleRex.Core.WebDavPortal.Client.Shared;
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.Appointments;
using TalleRex.Core.WebDavPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;

namespace TalleRex.Core.WebDavPortal.Client.Pages.Appointments;

[Layout(typeof(LoginLayout))]
[Route("/appointments/{TokenFromRoute}")]
[Route("/appointments/{TokenFromRoute}/join")]
public partial class AppointmentBooking : ComponentBase
{
    [Inject] private IAppointmentsController Appointments { get; set; }
    [Inject] private CommonJS CommonJs { get; set; }
    [Inject] private IJSRuntime Js { get; set; }
    [Inject] private NavigationManager Navigation { get; set; }
    [Inject] private AppointmentConfirmationState Confirmation { get; set; }

    [Parameter] public string TokenFromRoute { get; set; }

    /// <summary>
    /// Starts true so the page renders as loading until LoadInvitation or ShowInactive clears it.
    /// </summary>
    private bool _loading = true;
    private bool _loadFailed;
    private bool _inactive;
    private string _inactiveMessage = "";
    private AppointmentInvitationUi _invitation;

    private bool _isReschedule;
    /// <summary>
    /// Default only; LoadInvitation overwrites it once the invitation is known.
    /// </summary>
    private bool _rescheduleOpen = true;
    private bool _refreshingTeams;
    /// <summary>True on a route ending in /join.</summary>
    private bool _joinView;

    /// <summary>
    /// Starts true and is cleared in LoadSlots' finally block, whether the fetch succeeded or not.
    /// </summary>
    private bool _loadingSlots = true;
    private bool _slotsFailed;
    private AppointmentSlotUi[] _slots = [];
    /// <summary>
    /// Local calendar dates, in _zone, that have at least one future slot.
    /// </summary>
    private HashSet<DateTime> _availableDates = [];
    private DateTime? _selectedDate;
    private AppointmentSlotUi _selectedSlot;
    private bool _submitting;
    private bool _escalateOpen;

    /// <summary>
    /// One request object is reused: the token is set in LoadInvitation, and the time and zone are
    /// refilled on every Submit.
    /// </summary>
    private readonly AppointmentBookingRequestUi _request = new();
    /// <summary>
    /// UTC until ResolveTimeZone replaces it with the browser's zone or the local fallback.
    /// </summary>
    private TimeZoneInfo _zone = TimeZoneInfo.Utc;
    private string _zoneId = "UTC";

    private DateTime TodayLocal => AppointmentTime.ToLocal(DateTime.UtcNow, _zone).Date;

    protected override async Task OnInitializedAsync()
    {
        // Runs first so that the dates built in LoadSlots use the browser's zone rather than the
        // UTC default.
        await ResolveTimeZone();

        // Must be set before LoadInvitation, which reads it to decide whether the reschedule
        // section starts open.
        _joinView = AppointmentLinkView.IsJoin(Navigation.Uri);

        // An empty or whitespace token goes straight to the inactive message without calling the
        // server.
        if (string.IsNullOrWhiteSpace(TokenFromRoute))
        {
            ShowInactive();
            return;
        }

        await LoadInvitation();
    }

    private async Task LoadInvitation()
    {
        try
        {
            _invitation = await Appointments.GetInvitation(TokenFromRoute);
        }
        catch (Exception e)
        {
            Console.Error.WriteLine($"Booking page failed to load: {e}");

            // _invitation keeps its earlier value, null on first load, and _loadFailed lets
            // RetryLoad start over.
            _loadFailed = true;
            _loading = false;
            return;
        }

        // A used or replaced link stops here, so no slots are fetched for it.
        if (_invitation.LinkState != AppointmentLinkStateUi.Active)
        {
            ShowInactive();
            return;
        }

        // An existing scheduled time marks this as a reschedule, which later makes Submit report
        // Rescheduled rather than Booked.
        _isReschedule = _invitation.ScheduledTimeUtc.HasValue;

        // Reschedule starts collapsed on /join.
        _rescheduleOpen = !_joinView || !_isReschedule;

        _request.InvitationToken = TokenFromRoute;
        _loading = false;

        // Renders the invitation before awaiting the calendar, so the details show while slots are
        // still loading.
        StateHasChanged();

        await LoadSlots();
    }

    private async Task RetryLoad()
    {
        // Clears the failure and shows loading again before repeating the whole load, including
        // the slot fetch.
        _loadFailed = false;
        _loading = true;
        StateHasChanged();

        await LoadInvitation();
    }

    private async Task ResolveTimeZone()
    {
        try
        {
            // If the browser returns an id the runtime doesn't know, FindSystemTimeZoneById throws
            // and the catch falls back to the local zone; _zoneId then takes that zone's Id so the
            // id sent with a booking matches the zone used for display.
            _zoneId = await CommonJs.GetTimezone();
            _zone = TimeZoneInfo.FindSystemTimeZoneById(_zoneId);
        }
        catch (Exception e)
        {
            Console.Error.WriteLine($"Could not read the browser time zone: {e.Message}");
            _zone = TimeZoneInfo.Local;
            _zoneId = _zone.Id;
        }
    }

    private async Task LoadSlots()
    {
        _loadingSlots = true;
        _slotsFailed = false;
        StateHasChanged();

        try
        {
            AppointmentCalendarUi calendar;

            try
            {
                // A null calendar or null slot list is treated as no slots.
                calendar = await Appointments.GetCalendar(TokenFromRoute);

                var now = DateTime.UtcNow;

                // Drop past slots in case of a stale response or a clock drift.
                _slots = (calendar?.Slots ?? [])
                    .Where(s => s.StartUtc > now)
                    .OrderBy(s => s.StartUtc)
                    .ToArray();

                // Built from the filtered list, so a date whose slots have all passed is not
                // offered.
                _availableDates = _slots.Select(s => Local(s.StartUtc).Date).ToHashSet();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine($"Calendar failed to load: {e}");

                // If the link has since gone inactive, that is shown instead of the failure.
                if (!await LinkBecameInactive())
                {
                    _slotsFailed = true;
                }
            }
        }
        finally
        {
            _loadingSlots = false;
        }
    }

    private DateTime Local(DateTime utc) => AppointmentTime.ToLocal(utc, _zone);

    /// <summary>
    /// Empty while no date is chosen; otherwise AppointmentTime.SlotsOn picks the slots for that
    /// date in _zone.
    /// </summary>
    private IEnumerable<AppointmentSlotUi> SlotsOnSelectedDate => _selectedDate is { } date
        ? AppointmentTime.SlotsOn(_slots, s => s.StartUtc, date, _zone)
        : [];

    private void SelectDate(DateTime date)
    {
        _selectedDate = date;
        // Clearing the slot stops a time from a previously chosen day being submitted.
        _selectedSlot = null;
    }

    private void SelectSlot(AppointmentSlotUi slot) => _selectedSlot = slot;

    private async Task Submit()
    {
        // Ignores a submit with no slot chosen, and ignores repeated clicks while a booking is
        // already in flight.
        if (_selectedSlot is not { } slot || _submitting)
        {
            return;
        }

        _submitting = true;

        try
        {
            _request.SelectedTimeUtc = slot.StartUtc;
            _request.TimeZone = _zoneId;

            var booking = await Appointments.Book(_request);

            // Filled before navigating so the thank-you page can read it; if Book returns null
            // there is no Teams URL and pending is false.
            Confirmation.Set(
                _isReschedule ? AppointmentOutcome.Rescheduled : AppointmentOutcome.Booked,
                _invitation.TicketId,
                _invitation.TicketSummary,
                slot.StartUtc,
                slot.EndUtc,
                AppointmentLinkView.RescheduleLink(Navigation.Uri),
                booking?.TeamsJoinUrl,
                booking?.TeamsMeetingPending ?? false);

            Navigation.NavigateTo("/appointments/thank-you");
        }
        catch (Exception e)
        {
            Console.Error.WriteLine($"Booking failed: {e}");

            // The toast appears only when the link is still active or the refetch itself fails.
            if (!await LinkBecameInactive())
            {
                await JsHelper.ToastError(Js, LocalizationHelper.Localize(this, "BookingFailed"));
            }
        }
        finally
        {
            // Reset in every case so the user can try again after a failure.
            _submitting = false;
        }
    }

    private void ToggleReschedule() => _rescheduleOpen = !_rescheduleOpen;

    /// <summary>Re-fetches the invitation to pick up a Teams link that was still pending.</summary>
    private async Task RefreshTeamsLink()
    {
        if (_refreshingTeams || _invitation is null)
        {
            return;
        }

        _refreshingTeams = true;

        try
        {
            var invitation = await Appointments.GetInvitation(TokenFromRoute);

            // Only an active result updates the Teams fields; the rest of the invitation is left
            // as first loaded, and an inactive result changes nothing.
            if (invitation.LinkState == AppointmentLinkStateUi.Active)
            {
                _invitation.TeamsJoinUrl = invitation.TeamsJoinUrl;
                _invitation.TeamsMeetingPending = invitation.TeamsMeetingPending;
            }
        }
        catch (Exception e)
        {
            Console.Error.WriteLine($"Could not refresh the Teams link: {e.Message}");
        }
        finally
        {
            _refreshingTeams = false;
        }
    }

    /// <summary>Opens the meeting in a new tab.</summary>
    private async Task OpenTeams(string url)
    {
        // A blank URL does nothing; "noopener" is passed as the window features argument of
        // window.open.
        if (!string.IsNullOrWhiteSpace(url))
        {
            await Js.InvokeVoidAsync("open", url, "_blank", "noopener");
        }
    }

    private void OpenEscalate() => _escalateOpen = true;

    private void CloseEscalate() => _escalateOpen = false;

    private async Task Escalate((string Reason, string Urgency) e)
    {
        try
        {
            // The reason and urgency come from the tuple argument as given, with the route token
            // identifying the invitation.
            await Appointments.Escalate(new AppointmentEscalationRequestUi
            {
                InvitationToken = TokenFromRoute,
                Reason = e.Reason,
                Urgency = e.Urgency
            });

            _escalateOpen = false;

            // An escalation carries no slot times, reschedule link or Teams data.
            Confirmation.Set(
                AppointmentOutcome.Escalated,
                _invitation.TicketId,
                _invitation.TicketSummary,
                null,
                null,
                null,
                null,
                false);

            Navigation.NavigateTo("/appointments/thank-you");
        }
        catch (Exception e2)
        {
            // On failure _escalateOpen stays as it was, so the escalation stays open for another
            // attempt.
            await ErrorHelper.ToastError(Js, e2);
        }
    }

    /// <summary>Whether the link has since been used or replaced. If the refetch itself
    /// fails, we say nothing and leave the caller's error message in place.</summary>
    private async Task<bool> LinkBecameInactive()
    {
        try
        {
            var invitation = await Appointments.GetInvitation(TokenFromRoute);

            if (invitation.LinkState == AppointmentLinkStateUi.Active)
            {
                return false;
            }

            // Switches the page to the inactive message and re-renders at once, since callers are
            // mid-operation.
            ShowInactive();
            StateHasChanged();

            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    private void ShowInactive(string message = null)
    {
        _inactive = true;
        // A null message falls back to the localized text; every call shown here passes none.
        _inactiveMessage = message
                           ?? LocalizationHelper.Localize(this, "LinkNoLongerActiveMessage");
        // Clears loading so the inactive message replaces the loading state, including on the
        // empty-token path at startup.
        _loading = false;
    }
}
