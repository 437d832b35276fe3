/*
 * Maps a single-setting policy row owned by one Teams user plan. Its unique index on
 * TeamsUserPlanId allows at most one such row per plan, making the relationship one-to-one.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Index("TeamsUserPlanId", Name = "AK_TeamsUpdateManagementPolicies", IsUnique = true)]
    [Table("TeamsUpdateManagementPolicies")]
    public partial class TeamsUpdateManagementPoliciesEntity
    {
        [Key]
        public int Id { get; set; }
        /// <summary>
        /// The only policy setting here, alongside the UseDefault flag.
        /// </summary>
        public bool AllowPreview { get; set; }
        public int TeamsUserPlanId { get; set; }
        public bool UseDefault { get; set; }

        /// <summary>
        /// Pairs with TeamsUserPlansEntity.TeamsUpdateManagementPolicies.
        /// </summary>
        [ForeignKey("TeamsUserPlanId")]
        [InverseProperty("TeamsUpdateManagementPolicies")]
        public virtual TeamsUserPlansEntity TeamsUserPlan { get; set; } = null!;
    }
}
