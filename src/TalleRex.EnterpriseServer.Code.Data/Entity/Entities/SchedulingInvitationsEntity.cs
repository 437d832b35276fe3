using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    /// <summary>
    /// An invitation sent to a ConnectWise ticket's contact to book the ticket's appointment through a link. The first
    /// commit's data layer holds no table for it. The token is the link's only credential; the company and contact
    /// are the ticket's, so the customer portal can find the invitations of its own tickets.
    /// </summary>
    [Index(nameof(Token), IsUnique = true, Name = "IX_SchedulingInvitations_Token")]
    [Index(nameof(TicketId), Name = "IX_SchedulingInvitations_TicketId")]
    [Table("SchedulingInvitations")]
    public class SchedulingInvitationsEntity
    {
        [Key]
        public int SchedulingInvitationId { get; set; }

        /// <summary>The panel user whose scheduling group sent it.</summary>
        public int UserId { get; set; }

        public int? SchedulingGroupId { get; set; }

        public int TicketId { get; set; }

        [StringLength(256)]
        public string? TicketSummary { get; set; }

        public int? CompanyId { get; set; }

        public int? ContactId { get; set; }

        [StringLength(256)]
        public string? ContactEmail { get; set; }

        [StringLength(64)]
        public string Token { get; set; } = null!;

        /// <summary>A SchedulingInvitationStatus.</summary>
        public int Status { get; set; }

        [StringLength(100)]
        public string? AssignedTechnicianMemberId { get; set; }

        [StringLength(256)]
        public string? AssignedTechnicianName { get; set; }

        public bool AllowTechnicianChange { get; set; }

        /// <summary>The ranked candidates of the choice, as the policy page reads them.</summary>
        public string? MembersAndScoresJson { get; set; }

        [Column(TypeName = "datetime")]
        public DateTime? ScheduledTime { get; set; }

        public int? ScheduleDurationInMinutes { get; set; }

        /// <summary>The ConnectWise schedule entry of the booked appointment.</summary>
        public int? ScheduleId { get; set; }

        [StringLength(50)]
        public string? AlternatePhoneNumber { get; set; }

        /// <summary>How many times the link booked or moved the appointment; the link stops at the service's limit.</summary>
        public int BookingCount { get; set; }

        [Column(TypeName = "datetime")]
        public DateTime? ExpiredAt { get; set; }

        [Column(TypeName = "datetime")]
        public DateTime CreatedDate { get; set; }

        [Column(TypeName = "datetime")]
        public DateTime LastInteractionTimestamp { get; set; }

        [StringLength(64)]
        public string? LastInteractionIp { get; set; }
    }
}

namespace TalleRex.EnterpriseServer.Code.Data.Entity
{
    public partial class EnterpriseServerContext
    {
        public virtual DbSet<SchedulingInvitationsEntity> SchedulingInvitations { get; set; }
    }
}
