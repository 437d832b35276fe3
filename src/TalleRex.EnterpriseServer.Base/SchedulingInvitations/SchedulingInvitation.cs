using System;

namespace TalleRex.EnterpriseServer.Base.SchedulingInvitations
{
    /// <summary>
    /// An invitation sent to a customer to pick a time for a ticket's appointment, with the
    /// technician it is scheduled with and the state of its link.
    /// </summary>
    public class SchedulingInvitation
    {
        public int SchedulingInvitationId { get; set; }
        public int TicketId { get; set; }
        public string TicketSummary { get; set; }
        public DateTime? ScheduledTime { get; set; }
        public int? ScheduleDurationInMinutes { get; set; }
        public int? ScheduleId { get; set; }
        public DateTime? ExpiredAt { get; set; }
        public string MemberId { get; set; }
        public string TechnicianName { get; set; }
        public string AssignedTechnicianId { get; set; }
        public string AssignedTechnicianName { get; set; }
        public string AssignedTechnicianMemberId { get; set; }
        public string AlternatePhoneNumber { get; set; }
        public SchedulingInvitationStatus Status { get; set; }
        public string InvitationUrl { get; set; }
        public DateTime LastInteractionTimestamp { get; set; }
        public DateTime CreatedDate { get; set; }
        public bool AllowTechnicianChange { get; set; }
        public string MembersAndScoresJson { get; set; }
        public SchedulingInvitationLinkState LinkState { get; set; }
        public string TeamsJoinUrl { get; set; }
        public string TeamsMeetingStatus { get; set; }
    }
}
