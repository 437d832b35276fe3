/*
 * Holds the last appointment outcome together with its ticket, time window and link details. Set
 * replaces every field in one call, and Outcome stays null until the first call.
 */
namespace TalleRex.Core.WebDavPortal.Client.Services
{
    public class AppointmentConfirmationState
    {
        public AppointmentOutcome? Outcome { get; private set; }
        public int TicketId { get; private set; }
        public string TicketSummary { get; private set; } = "";
        public DateTime? StartUtc { get; private set; }
        public DateTime? EndUtc { get; private set; }
        public string? RescheduleUrl { get; private set; }

        public string? TeamsJoinUrl { get; private set; }

        public bool TeamsMeetingPending { get; private set; }

        public void Set(AppointmentOutcome outcome, int ticketId, string ticketSummary,
            DateTime? startUtc, DateTime? endUtc, string? rescheduleUrl,
            string? teamsJoinUrl = null, bool teamsMeetingPending = false)
        {
            TeamsMeetingPending = teamsMeetingPending;
            Outcome = outcome;
            TicketId = ticketId;
            // A null summary becomes an empty string, so TicketSummary is never null.
            TicketSummary = ticketSummary ?? "";
            StartUtc = startUtc;
            EndUtc = endUtc;
            RescheduleUrl = rescheduleUrl;
            // A blank or whitespace join URL is stored as null, so readers need only a null check.
            TeamsJoinUrl = string.IsNullOrWhiteSpace(teamsJoinUrl) ? null : teamsJoinUrl;
        }
    }
}
