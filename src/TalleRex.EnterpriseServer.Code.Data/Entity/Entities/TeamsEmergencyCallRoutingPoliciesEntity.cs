/*
 * Maps the emergency call routing policy of a Teams user plan, at most one per plan through the
 * unique TeamsUserPlanId index, with a description, an enhanced-services flag and a UseDefault
 * flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Index("TeamsUserPlanId", Name = "AK_TeamsEmergencyCallRoutingPolicies", IsUnique = true)]
    [Table("TeamsEmergencyCallRoutingPolicies")]
    public class TeamsEmergencyCallRoutingPoliciesEntity
    {
        [Key]
        public int Id { get; set; }

        [StringLength(256)]
        public string Description { get; set; }

        public bool AllowEnhancedEmergencyServices { get; set; }

        public int TeamsUserPlanId { get; set; }

        public bool UseDefault { get; set; }

        [ForeignKey("TeamsUserPlanId")]
        [InverseProperty("TeamsEmergencyCallRoutingPolicies")]
        public virtual TeamsUserPlansEntity TeamsUserPlan { get; set; }

        /// <summary>
        /// Starts as an empty list so emergency numbers can be added before saving; each number
        /// points back through EmergencyCallRoutingPolicy, so one policy can own many numbers.
        /// </summary>
        [InverseProperty("EmergencyCallRoutingPolicy")]
        public virtual ICollection<TeamsEmergencyNumbersEntity> TeamsEmergencyNumbers { get; set; } = new List<TeamsEmergencyNumbersEntity>();
    }
}
