/*
 * Maps the meeting broadcast policy of a Teams user plan, at most one row per plan through the
 * unique index on TeamsUserPlanId, with scheduling and transcription flags and two mode strings.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Index("TeamsUserPlanId", Name = "AK_TeamsMeetingBroadcastPolicies", IsUnique = true)]
    [Table("TeamsMeetingBroadcastPolicies")]
    public class TeamsMeetingBroadcastPoliciesEntity
    {
        [Key]
        public int Id { get; set; }

        public bool AllowBroadcastScheduling { get; set; }

        public bool AllowBroadcastTranscription { get; set; }

        /// <summary>
        /// Visibility and recording modes are stored as strings of up to 50 characters, so the
        /// database accepts any value that fits.
        /// </summary>
        [StringLength(50)]
        public string BroadcastAttendeeVisibilityMode { get; set; }

        [StringLength(50)]
        public string BroadcastRecordingMode { get; set; }

        public int TeamsUserPlanId { get; set; }

        public bool UseDefault { get; set; }

        [ForeignKey("TeamsUserPlanId")]
        [InverseProperty("TeamsMeetingBroadcastPolicies")]
        public virtual TeamsUserPlansEntity TeamsUserPlan { get; set; }
    }
}
