using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using TalleRex.Base.Log;
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.Appointments;
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.Core.WebDavPortal.Server.Helpers;
using TalleRex.Core.WebDavPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.SchedulingInvitations;

namespace TalleRex.Core.WebDavPortal.Server.Controllers
{
    /// <summary>
    /// Allows the customer to view the schedule and book an appointment or appointments.
    /// Accessible to anyone with an invitation URL.
    ///
    /// The customer can escalate the ticket to a technician, or select a date and a time
    /// from the available calendar slots. As a safeguard, one link can escalate the ticket
    /// at most 3 times, and book at most 10 times, per hour.
    /// </summary>
    [ApiController]
    [AllowAnonymous]
    [Route("api/[controller]/[action]")]
    public class AppointmentsController : ControllerBase, IAppointmentsController
    {
        // Globally protective, this should be a fine value to support all parties,
        // but prevents an exploit to book 1,000s of appointments.
        internal const int MaxBookingsPerLink = 10;
        internal const int MaxEscalationsPerLink = 3;

        private static readonly TimeSpan AttemptWindow = TimeSpan.FromHours(1);
        private static readonly object AttemptLock = new object();

        // The Teams meeting status of a meeting that is still being created.
        public const string TeamsMeetingPendingStatus = "Pending";

        private readonly IProxyProvider _proxies;
        private readonly IDistributedMemoryCache _cache;

        public AppointmentsController(IProxyProvider proxies, IDistributedMemoryCache cache)
        {
            _proxies = proxies;
            _cache = cache;
        }

        [HttpPost]
        public async Task<AppointmentInvitationUi> GetInvitation(string invitationToken)
        {
            var invitation = await _proxies.SchedulingInvitations.ValidateAndGetInvitationAsync(
                invitationToken, ClientIp());
            return Map(invitation);
        }

        [HttpPost]
        public async Task<AppointmentCalendarUi> GetCalendar(string invitationToken)
        {
            var data = await _proxies.SchedulingInvitations.GetInvitationCalendarDataAsync(
                invitationToken, null, ClientIp(), null);
            return new AppointmentCalendarUi
            {
                Slots = (data?.AvailableSlots ?? Array.Empty<CalendarSlot>())
                   .Select(s => new AppointmentSlotUi { StartUtc = AsUtc(s.StartTime), EndUtc = AsUtc(s.EndTime) })
                   .ToArray()
            };
        }

        [HttpPost]
        public async Task<AppointmentInvitationUi> Book(AppointmentBookingRequestUi request)
        {
            // A missing token is rejected before any counting, because there is no link to charge
            // the attempt to.
            if (request == null || string.IsNullOrWhiteSpace(request.InvitationToken))
                throw new UnauthorizedAccessException("An invitation token is required.");

            // The attempt is counted before the booking call, so a call that later fails still
            // uses up one of the link's bookings.
            CountAttempt(nameof(Book), request.InvitationToken, MaxBookingsPerLink);

            var invitation = await _proxies.SchedulingInvitations.AddOrUpdateCalendarAppointmentAsync(
                new BookingRequest
                {
                    InvitationToken = request.InvitationToken,
                    SelectedTime = AsUtc(request.SelectedTimeUtc),
                    TimeZone = request.TimeZone,
                    CustomerPhone = request.AlternatePhoneNumber
                }, ClientIp());

            var ui = Map(invitation);
            // A successful booking is always reported as Found, whatever link state the returned
            // invitation carries.
            ui.LinkState = AppointmentLinkStateUi.Active;
            return ui;
        }

        [HttpPost]
        public async Task<bool> Escalate(AppointmentEscalationRequestUi request)
        {
            if (request == null || string.IsNullOrWhiteSpace(request.InvitationToken))
                throw new UnauthorizedAccessException("An invitation token is required.");
            // A reason made only of whitespace is rejected here, before it would be trimmed to an
            // empty string below.
            if (string.IsNullOrWhiteSpace(request.Reason))
                throw new ArgumentException("Reason is required.", nameof(request));

            // This runs only after both checks above, so requests with a missing token or an empty
            // reason never use up an escalation.
            CountAttempt(nameof(Escalate), request.InvitationToken, MaxEscalationsPerLink);

            // When the request gives no urgency, "business-impact" is sent.
            return await _proxies.SchedulingInvitations.EscalateByInvitationTokenAsync(
                request.InvitationToken,
                request.Reason.Trim(),
                request.Urgency ?? "business-impact",
                ClientIp());
        }

        /// <summary>
        /// A hard cap on how many times one link may be used per hour, so a leaked or
        /// forwarded link cannot flood a queue or be left clicking forever. The expiry is
        /// absolute, so the limit always frees up without anyone having to do anything.
        /// </summary>
        private void CountAttempt(string action, string token, int limit)
        {
            var key = $"Appointments:{action}:{TokenKey(token)}";
            lock (AttemptLock)
            {
                // A missing or expired entry leaves attempts at 0, so the first use of a link starts a
                // fresh count.
                _cache.TryGetValue(key, out int attempts);

                // With a limit of 10, attempts 0 through 9 are let through and stored as 1 through 10.
                // The 11th call within the window throws.
                if (attempts >= limit)
                {
                    Log.WriteWarning($"Booking link {TokenKey(token)} exceeded its {action} limit ({limit} per hour) from {ClientIp()}.");
                    throw new InvalidOperationException("Too many requests for this appointment link. Please try again later, or contact us.");
                }

                // Each entry counts as one unit toward any size limit set on the cache. The expiry is
                // measured from this write.
                _cache.Set(key, attempts + 1, new MemoryCacheEntryOptions
                {
                    AbsoluteExpirationRelativeToNow = AttemptWindow,
                    Size = 1
                });
            }
        }

        /// <summary>
        /// A stable, non-reversible key for the token. Never cache the raw token itself,
        /// since that would hand anyone reading memory a working link.
        /// </summary>
        public static string TokenKey(string token)
        {
            var hash = SHA256.HashData(Encoding.UTF8.GetBytes(token));
            // Keeps the first 8 of the 32 SHA-256 bytes, so the key is 16 hex characters. The same
            // token always gives the same key, which lets attempts from separate requests land on
            // one counter.
            return Convert.ToHexString(hash, 0, 8);
        }

        private string ClientIp() => HttpRequestHelper.GetClientIP(Request);

        /// <summary>
        /// Server-side times are UTC. Make that explicit so that the UI's JSON serializer
        /// writes the trailing <c>Z</c> and the browser's timezone conversion produces the
        /// correct day and time.
        /// </summary>
        private static DateTime AsUtc(DateTime value) =>
            value.Kind switch
            {
                DateTimeKind.Utc => value,
                DateTimeKind.Local => value.ToUniversalTime(),
                _ => DateTime.SpecifyKind(value, DateTimeKind.Utc)
            };

        public static AppointmentInvitationUi Map(SchedulingInvitation invitation)
        {
            if (invitation == null)
            {
                // A null invitation is returned to the UI as a NotFound state rather than raised
                // as an error.
                return new AppointmentInvitationUi { LinkState = AppointmentLinkStateUi.NotFound };
            }

            // A blank join URL is turned into null, so the UI sees a single "no link" value and
            // the pending check below can test for null.
            string teamsJoinUrl = string.IsNullOrWhiteSpace(invitation.TeamsJoinUrl)
                ? null : invitation.TeamsJoinUrl;

            // The meeting is reported as pending only while there is no join URL. Once a URL
            // exists, the link wins whatever the status says.
            return new AppointmentInvitationUi
            {
                LinkState = MapState(invitation.LinkState),
                TicketId = invitation.TicketId,
                TicketSummary = invitation.TicketSummary ?? "",
                ScheduledTimeUtc = invitation.ScheduledTime.HasValue ? AsUtc(invitation.ScheduledTime.Value) : null,
                DurationMinutes = invitation.ScheduleDurationInMinutes,
                TeamsJoinUrl = teamsJoinUrl,
                TeamsMeetingPending = teamsJoinUrl == null && invitation.TeamsMeetingStatus == TeamsMeetingPendingStatus
            };
        }

        public static AppointmentLinkStateUi MapState(SchedulingInvitationLinkState state)
        {
            return state switch
            {
                SchedulingInvitationLinkState.Found => AppointmentLinkStateUi.Active,
                SchedulingInvitationLinkState.Expired => AppointmentLinkStateUi.Expired,
                SchedulingInvitationLinkState.LimitReached => AppointmentLinkStateUi.LimitReached,
                SchedulingInvitationLinkState.Invalid => AppointmentLinkStateUi.Invalid,
                _ => AppointmentLinkStateUi.NotFound
            };
        }
    }
}
