/*
 * Maps a named Teams user plan, the hub that the per-plan policy rows and the Teams users point
 * to. The unique index on ItemId, CustomerId and PlanName rejects a second plan with the same name
 * for the same item and customer. For example, two rows with (5, 7, "Standard") fail on save,
 * while (5, 8, "Standard") is allowed. Each policy navigation is a single reference, not a
 * collection. The messaging, online voice routing and update management policy tables back this
 * with a unique index on TeamsUserPlanId.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Index("ItemId", "CustomerId", "PlanName", Name = "AK_TeamsUserPlans", IsUnique = true)]
    [Table("TeamsUserPlans")]
    public partial class TeamsUserPlansEntity
    {
        [Key]
        public int Id { get; set; }
        public int ItemId { get; set; }
        public int CustomerId { get; set; }
        /// <summary>
        /// Capped at 256 characters and part of the unique key, so renaming a plan can collide with
        /// an existing one.
        /// </summary>
        [StringLength(256)]
        public string PlanName { get; set; } = null!;
        public int PlanType { get; set; }
        /// <summary>
        /// IsDefault is a stored flag. No constraint here stops more than one plan per customer
        /// from having it set.
        /// </summary>
        public bool IsDefault { get; set; }

        /// <summary>
        /// Each policy reference is typed non-nullable with = null!. It is still empty until loaded
        /// with Include or explicit loading, and a plan without that policy row leaves it null at
        /// run time.
        /// </summary>
        [InverseProperty("TeamsUserPlan")]
        public virtual TeamsCallParkPoliciesEntity TeamsCallParkPolicies { get; set; } = null!;
        [InverseProperty("TeamsUserPlan")]
        public virtual TeamsCallerIdPoliciesEntity TeamsCallerIdPolicies { get; set; } = null!;
        [InverseProperty("TeamsUserPlan")]
        public virtual TeamsCallingPoliciesEntity TeamsCallingPolicies { get; set; } = null!;
        [InverseProperty("TeamsUserPlan")]
        public virtual TeamsChannelsPoliciesEntity TeamsChannelsPolicies { get; set; } = null!;
        [InverseProperty("TeamsUserPlan")]
        public virtual TeamsDialPlansEntity TeamsDialPlans { get; set; } = null!;
        [InverseProperty("TeamsUserPlan")]
        public virtual TeamsEmergencyCallRoutingPoliciesEntity TeamsEmergencyCallRoutingPolicies { get; set; } = null!;
        [InverseProperty("TeamsUserPlan")]
        public virtual TeamsEmergencyCallingPoliciesEntity TeamsEmergencyCallingPolicies { get; set; } = null!;
        [InverseProperty("TeamsUserPlan")]
        public virtual TeamsMeetingBroadcastPoliciesEntity TeamsMeetingBroadcastPolicies { get; set; } = null!;
        [InverseProperty("TeamsUserPlan")]
        public virtual TeamsMeetingPoliciesEntity TeamsMeetingPolicies { get; set; } = null!;
        [InverseProperty("TeamsUserPlan")]
        public virtual TeamsMessagingPoliciesEntity TeamsMessagingPolicies { get; set; } = null!;
        [InverseProperty("TeamsUserPlan")]
        public virtual TeamsOnlineVoiceRoutingPoliciesEntity TeamsOnlineVoiceRoutingPolicies { get; set; } = null!;
        [InverseProperty("TeamsUserPlan")]
        public virtual TeamsUpdateManagementPoliciesEntity TeamsUpdateManagementPolicies { get; set; } = null!;
        /// <summary>
        /// Users on this plan, joined on TeamsUsersEntity.TeamsUserPlanId. The private setter means
        /// callers cannot swap the list; they add or remove items in the existing one.
        /// </summary>
        [ForeignKey("TeamsUserPlanId")]
        public ICollection<TeamsUsersEntity> TeamsUsers { get; private set; } = new List<TeamsUsersEntity>();
    }
}
