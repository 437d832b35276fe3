/*
 * Maps the channel policy of a Teams user plan: a flag for private channel creation and a
 * UseDefault flag, with the unique index on TeamsUserPlanId limiting each plan to a single row.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Index("TeamsUserPlanId", Name = "AK_TeamsChannelsPolicies", IsUnique = true)]
    [Table("TeamsChannelsPolicies")]
    public class TeamsChannelsPoliciesEntity
    {
        [Key]
        public int Id { get; set; }

        public bool AllowPrivateChannelCreation { get; set; }

        public int TeamsUserPlanId { get; set; }

        public bool UseDefault { get; set; }

        [ForeignKey("TeamsUserPlanId")]
        [InverseProperty("TeamsChannelsPolicies")]
        public virtual TeamsUserPlansEntity TeamsUserPlan { get; set; }
    }
}
