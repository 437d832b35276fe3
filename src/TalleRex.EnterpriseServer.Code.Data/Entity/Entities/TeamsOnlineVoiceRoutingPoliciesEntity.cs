/*
 * Maps a voice routing policy that belongs to exactly one Teams user plan and owns a list of PSTN
 * usage rows. The unique index on TeamsUserPlanId gives each plan at most one policy. Adding a
 * usage row to TeamsOnlinePstnUsages links it to this policy when the changes are saved.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Index("TeamsUserPlanId", Name = "AK_TeamsOnlineVoiceRoutingPolicies", IsUnique = true)]
    [Table("TeamsOnlineVoiceRoutingPolicies")]
    public partial class TeamsOnlineVoiceRoutingPoliciesEntity
    {
        [Key]
        public int Id { get; set; }
        [StringLength(256)]
        public string Description { get; set; } = null!;
        public int TeamsUserPlanId { get; set; }
        /// <summary>
        /// A flag stored beside Description. This entity gives it no behaviour.
        /// </summary>
        public bool UseDefault { get; set; }

        [ForeignKey("TeamsUserPlanId")]
        [InverseProperty("TeamsOnlineVoiceRoutingPolicies")]
        public virtual TeamsUserPlansEntity TeamsUserPlan { get; set; } = null!;
        /// <summary>
        /// Starts as an empty list rather than null, so callers can add to it without a null check
        /// before loading.
        /// </summary>
        [InverseProperty("OnlineVoiceRoutingPolicy")]
        public virtual ICollection<TeamsOnlinePstnUsagesEntity> TeamsOnlinePstnUsages { get; set; } = new List<TeamsOnlinePstnUsagesEntity>();
    }
}
