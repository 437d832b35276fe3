/*
 * Shows the result of a booking, reschedule or escalation using only the shared confirmation
 * state, and offers join, change-time and calendar-download actions. On initialization it resolves
 * the customer's timezone through the browser, and Local uses that zone to turn stored UTC times
 * into display times. The title and message are picked by outcome. Each action quietly does
 * nothing when the value it needs is blank or missing.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebDavPortal.Client.Services;
using TalleRex.Core.WebDavPortal.Shared.Helpers;

namespace TalleRex.Core.WebDavPortal.Client.Pages.Appointments;

/// <summary>
/// The confirmation page. Everything it says comes from
/// <see cref="AppointmentConfirmationState"/>, which the scheduling page
/// filled before navigating here.
/// </summary>
[Layout(typeof(Shared.LoginLayout))]
[Route("/appointments/thank-you")]
public partial class AppointmentThankYou
{
    /// <summary>
    /// Starts as UTC so that Local gives usable times even if the page renders before the browser
    /// timezone has been resolved.
    /// </summary>
    private TimeZoneInfo _zone = TimeZoneInfo.Utc;

    [Inject]
    private NavigationManager Navigation { get; set; } = default!;

    [Inject]
    private IJSRuntime Js { get; set; } = default!;

    [Inject]
    private CommonVariables Common { get; set; } = default!;

    [Inject]
    private CommonJS CommonJs { get; set; } = default!;

    [Inject]
    private AppointmentConfirmationState Confirmation { get; set; } = default!;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // An unknown timezone id or a failed script call lands in the catch, which falls back
            // to the runtime's local zone.
            _zone = TimeZoneInfo.FindSystemTimeZoneById(await CommonJs.GetTimezone());
        }
        catch (Exception)
        {
            _zone = TimeZoneInfo.Local;
        }
    }

    private DateTime Local(DateTime utc) => AppointmentTime.ToLocal(utc, _zone);

    /// <summary>
    /// An outcome that matches none of the listed cases uses the generic texts.
    /// </summary>
    private string Title => Confirmation.Outcome switch
    {
        AppointmentOutcome.Booked => LocalizationHelper.Localize<AppointmentThankYou>(this, "BookedTitle"),
        AppointmentOutcome.Rescheduled => LocalizationHelper.Localize<AppointmentThankYou>(this, "RescheduledTitle"),
        AppointmentOutcome.Escalated => LocalizationHelper.Localize<AppointmentThankYou>(this, "EscalatedTitle"),
        _ => LocalizationHelper.Localize<AppointmentThankYou>(this, "GenericTitle")
    };

    private string Message => Confirmation.Outcome switch
    {
        AppointmentOutcome.Booked => LocalizationHelper.Localize<AppointmentThankYou>(this, "BookedMessage"),
        AppointmentOutcome.Rescheduled => LocalizationHelper.Localize<AppointmentThankYou>(this, "RescheduledMessage"),
        AppointmentOutcome.Escalated => LocalizationHelper.Localize<AppointmentThankYou>(this, "EscalatedMessage"),
        _ => LocalizationHelper.Localize<AppointmentThankYou>(this, "GenericMessage")
    };

    private async Task OpenTeams()
    {
        if (!string.IsNullOrWhiteSpace(Confirmation.TeamsJoinUrl))
        {
            // The "noopener" feature stops the new tab from reaching back into this page through
            // window.opener.
            await Js.InvokeVoidAsync("open", Confirmation.TeamsJoinUrl, "_blank", "noopener");
        }
    }

    private void ChangeTime()
    {
        if (!string.IsNullOrWhiteSpace(Confirmation.RescheduleUrl))
        {
            Navigation.NavigateTo(Confirmation.RescheduleUrl);
        }
    }

    private async Task AddToCalendar()
    {
        if (Confirmation.StartUtc is not { } start)
        {
            return;
        }

        try
        {
            // Uses "IT" as the organizer name when branding has no usable company name.
            var company = string.IsNullOrWhiteSpace(Common.BrandingPolicy?.CompanyName)
                ? "IT"
                : Common.BrandingPolicy!.CompanyName!.Trim();

            // A missing end time is taken as a 30-minute slot, so a start of 14:00 UTC gives an
            // end of 14:30 UTC.
            var content = AppointmentTime.BuildCalendarFile(Confirmation.TicketId, Confirmation.TicketSummary, start,
                Confirmation.EndUtc ?? start.AddMinutes(30),
                Confirmation.RescheduleUrl, company, DateTime.UtcNow, Confirmation.TeamsJoinUrl);
            await CommonJs.SaveAs($"appointment-ticket-{Confirmation.TicketId}.ics", content);
        }
        catch (Exception e)
        {
            // Any failure, from building or from saving the file, becomes a toast and never leaves
            // the click handler.
            await Helpers.ErrorHelper.ToastError(Js, e, null, 5000);
        }
    }
}
