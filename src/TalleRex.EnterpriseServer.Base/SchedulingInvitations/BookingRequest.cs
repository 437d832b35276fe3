using System;

namespace TalleRex.EnterpriseServer.Base.SchedulingInvitations
{
    /// <summary>
    /// A customer's choice of slot for an invitation, identified by its token (or ids).
    /// </summary>
    public class BookingRequest
    {
        public int? InvitationId { get; set; }
        public int? TicketId { get; set; }
        public string TechnicianId { get; set; }
        public DateTime SelectedTime { get; set; }
        public string AlternatePhoneNumber { get; set; }
        public string TimeZone { get; set; }
        public string InvitationToken { get; set; }
        public string CustomerPhone { get; set; }
        public string CustomerName { get; set; }
        public string CustomerEmail { get; set; }
    }
}
