/*
 * Requests a booking for an invitation token and slot time; the token and time zone default to ""
 * rather than null.
 */
namespace TalleRex.Core.WebDavPortal.Dto.Appointments
{
    public class AppointmentBookingRequestUi
    {
        public string InvitationToken { get; set; } = "";
        /// <summary>
        /// Slot start in UTC.
        /// </summary>
        public DateTime SelectedTimeUtc { get; set; }
        public string TimeZone { get; set; } = "";
        public string? AlternatePhoneNumber { get; set; }
    }
}
