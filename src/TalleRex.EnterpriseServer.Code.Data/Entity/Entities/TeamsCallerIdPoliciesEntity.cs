/*
 * Maps the caller ID policy of a Teams user plan, with boolean flags, a caller ID substitute
 * stored as an integer, and a service number of up to 50 characters.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    /// <summary>
    /// IsUnique makes a second policy row for the same plan fail on insert, so each plan has at
    /// most one.
    /// </summary>
    [Index("TeamsUserPlanId", Name = "AK_TeamsCallerIdPolicies", IsUnique = true)]
    [Table("TeamsCallerIdPolicies")]
    public class TeamsCallerIdPoliciesEntity
    {
        [Key]
        public int Id { get; set; }

        public bool BlockIncomingPstnCallerID { get; set; }

        public bool EnableUserOverride { get; set; }

        public int CallingIDSubstitute { get; set; }

        [StringLength(50)]
        public string ServiceNumber { get; set; }

        public int TeamsUserPlanId { get; set; }

        public bool UseDefault { get; set; }

        [ForeignKey("TeamsUserPlanId")]
        [InverseProperty("TeamsCallerIdPolicies")]
        public virtual TeamsUserPlansEntity TeamsUserPlan { get; set; }
    }
}
