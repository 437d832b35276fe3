/*
 * Describes a technician's calendar for booking. CalendarDataUi holds the time zone, the
 * technician and an array of CalendarSlotUi; each slot has a start and end time, availability and
 * booking flags, and an optional ticket, invitation and booking type.
 */
using System.ComponentModel.DataAnnotations;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.SchedulingInvitations
{
    public class CalendarDataUi
    {
        /// <summary>
        /// Starts as an empty array, so enumerating it on a new instance yields no slots instead of
        /// throwing.
        /// </summary>
        public CalendarSlotUi[] AvailableSlots { get; set; } = [];

        public string? TimeZone { get; set; }

        public string? TechnicianId { get; set; }

        public string? TechnicianName { get; set; }
    }

    public class CalendarSlotUi
    {
        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        public bool IsAvailable { get; set; }

        /// <summary>
        /// Kept apart from IsAvailable; nothing here derives one flag from the other.
        /// </summary>
        public bool IsBooked { get; set; }

        public string? TechnicianId { get; set; }

        public string? TechnicianName { get; set; }

        public int? TicketId { get; set; }

        public int? InvitationId { get; set; }

        public BookingTypeUi? BookingType { get; set; }
    }
}
