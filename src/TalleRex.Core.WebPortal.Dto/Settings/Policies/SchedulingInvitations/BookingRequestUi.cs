/*
 * Carries one booking choice: the invitation or ticket, the technician, the chosen time and time
 * zone, plus an optional alternate phone number and invitation token.
 */
using System.ComponentModel.DataAnnotations;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.SchedulingInvitations
{
    public class BookingRequestUi
    {
        public int? InvitationId { get; set; }
        public int? TicketId { get; set; }

        public string? TechnicianId { get; set; }

        /// <summary>
        /// This is not nullable, so an unset value reads as DateTime.MinValue.
        /// </summary>
        public DateTime SelectedTime { get; set; }

        public string? AlternatePhoneNumber { get; set; }

        public string? TimeZone { get; set; }

        public string? InvitationToken { get; set; }
    }
}
