/*
 * Maps the dial plan of a Teams user plan, at most one per plan through the unique TeamsUserPlanId
 * index, with a description, an external access prefix of up to 10 characters and a device dialing
 * flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Index("TeamsUserPlanId", Name = "AK_TeamsDialPlans", IsUnique = true)]
    [Table("TeamsDialPlans")]
    public class TeamsDialPlansEntity
    {
        [Key]
        public int Id { get; set; }

        [StringLength(256)]
        public string Description { get; set; }

        [StringLength(10)]
        public string ExternalAccessPrefix { get; set; }

        public bool OptimizeDeviceDialing { get; set; }

        public int TeamsUserPlanId { get; set; }

        public bool UseDefault { get; set; }

        [ForeignKey("TeamsUserPlanId")]
        [InverseProperty("TeamsDialPlans")]
        public virtual TeamsUserPlansEntity TeamsUserPlan { get; set; }

        /// <summary>
        /// Starts as an empty list so normalization rules can be added to a new dial plan; each
        /// rule points back through its DialPlan property.
        /// </summary>
        [InverseProperty("DialPlan")]
        public virtual ICollection<TeamsNormalizationRulesEntity> TeamsNormalizationRules { get; set; } = new List<TeamsNormalizationRulesEntity>();
    }
}
