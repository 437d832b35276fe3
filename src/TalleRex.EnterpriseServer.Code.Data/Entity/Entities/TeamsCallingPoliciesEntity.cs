/*
 * Maps the calling policy of a Teams user plan, at most one row per plan because of the unique
 * index on TeamsUserPlanId. Most settings are booleans; voicemail and busy-on-busy are strings of
 * up to 50 characters, so the database accepts any text of that length.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Index("TeamsUserPlanId", Name = "AK_TeamsCallingPolicies", IsUnique = true)]
    [Table("TeamsCallingPolicies")]
    public class TeamsCallingPoliciesEntity
    {
        [Key]
        public int Id { get; set; }

        public bool AllowPrivateCalling { get; set; }

        public bool AllowCallForwardingToUser { get; set; }

        public bool AllowCallForwardingToPhone { get; set; }

        [StringLength(50)]
        public string AllowVoicemail { get; set; }

        public bool AllowCallGroups { get; set; }

        public bool AllowDelegation { get; set; }

        public bool PreventTollBypass { get; set; }

        [StringLength(50)]
        public string BusyOnBusyEnabledType { get; set; }

        public bool AllowWebPSTNCalling { get; set; }

        public int TeamsUserPlanId { get; set; }

        public bool UseDefault { get; set; }

        /// <summary>
        /// Navigation to the owning plan, bound by TeamsUserPlanId and listed on the plan under
        /// TeamsCallingPolicies.
        /// </summary>
        [ForeignKey("TeamsUserPlanId")]
        [InverseProperty("TeamsCallingPolicies")]
        public virtual TeamsUserPlansEntity TeamsUserPlan { get; set; }
    }
}
