/*
 * Maps one call park policy row per Teams user plan: the unique index on TeamsUserPlanId allows at
 * most one row per plan, holding an AllowCallPark flag and a UseDefault flag, and links back to
 * the plan through TeamsUserPlan.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Index("TeamsUserPlanId", Name = "AK_TeamsCallParkPolicies", IsUnique = true)]
    [Table("TeamsCallParkPolicies")]
    public class TeamsCallParkPoliciesEntity
    {
        [Key]
        public int Id { get; set; }

        public bool AllowCallPark { get; set; }

        public int TeamsUserPlanId { get; set; }

        public bool UseDefault { get; set; }

        [ForeignKey("TeamsUserPlanId")]
        [InverseProperty("TeamsCallParkPolicies")]
        public virtual TeamsUserPlansEntity TeamsUserPlan { get; set; }
    }
}
