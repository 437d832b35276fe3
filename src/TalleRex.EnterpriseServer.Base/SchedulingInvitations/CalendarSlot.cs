using System;

namespace TalleRex.EnterpriseServer.Base.SchedulingInvitations
{
    /// <summary>
    /// One slot of a technician's calendar offered to the customer.
    /// </summary>
    public class CalendarSlot
    {
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public bool IsAvailable { get; set; }
        public bool IsBooked { get; set; }
        public string TechnicianId { get; set; }
        public string TechnicianName { get; set; }
        public int? TicketId { get; set; }
        public int? InvitationId { get; set; }
        public BookingType BookingType { get; set; }
    }
}
