/*
 * Describes one scheduling invitation for a ticket: when and for how long it is scheduled, when it
 * expires, the assigned technician, its status and link state, and the invitation URL.
 * Non-nullable strings start empty, while the scheduled time, duration, schedule id and expiry
 * stay null until set.
 */
using System.ComponentModel.DataAnnotations;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.SchedulingInvitations
{
    public class SchedulingInvitationUi
    {
        public int SchedulingInvitationId { get; set; }
        public int TicketId { get; set; }
        public DateTime? ScheduledTime { get; set; }

        public int? ScheduleDurationInMinutes { get; set; }

        public int? ScheduleId { get; set; }

        public DateTime? ExpiredAt { get; set; }

        public string AssignedTechnicianMemberId { get; set; } = string.Empty;

        public string? AlternatePhoneNumber { get; set; }

        /// <summary>
        /// Status and LinkState start at their enums' zero values.
        /// </summary>
        public SchedulingInvitationStatusUi Status { get; set; }

        public string InvitationUrl { get; set; } = string.Empty;

        public DateTime LastInteractionTimestamp { get; set; }

        public DateTime CreatedDate { get; set; }

        public bool AllowTechnicianChange { get; set; }

        /// <summary>
        /// Holds JSON text; this class does not parse or check it.
        /// </summary>
        public string MembersAndScoresJson { get; set; } = string.Empty;

        public SchedulingInvitationLinkStateUi LinkState { get; set; }
    }
}
