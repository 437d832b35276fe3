/*
 * Describes an invitation by link state and ticket; the scheduled time, duration and Teams join
 * URL are nullable, and TeamsMeetingPending flags a pending meeting.
 */
namespace TalleRex.Core.WebDavPortal.Dto.Appointments
{
    public class AppointmentInvitationUi
    {
        public AppointmentLinkStateUi LinkState { get; set; }
        public int TicketId { get; set; }
        public string TicketSummary { get; set; } = "";
        public DateTime? ScheduledTimeUtc { get; set; }
        public int? DurationMinutes { get; set; }
        public string? TeamsJoinUrl { get; set; }
        public bool TeamsMeetingPending { get; set; }
    }
}
