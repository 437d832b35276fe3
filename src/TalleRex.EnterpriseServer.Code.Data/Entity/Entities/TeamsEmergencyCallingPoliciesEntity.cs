/*
 * Maps the emergency calling policy of a Teams user plan, limited to one row per plan by the
 * unique TeamsUserPlanId index, holding notification settings and a UseDefault flag.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Index("TeamsUserPlanId", Name = "AK_TeamsEmergencyCallingPolicies", IsUnique = true)]
    [Table("TeamsEmergencyCallingPolicies")]
    public class TeamsEmergencyCallingPoliciesEntity
    {
        [Key]
        public int Id { get; set; }

        /// <summary>
        /// The notification fields are free text: the group allows 256 characters, the dial-out
        /// number and mode 50 each.
        /// </summary>
        [StringLength(256)]
        public string NotificationGroup { get; set; }

        [StringLength(50)]
        public string NotificationDialOutNumber { get; set; }

        [StringLength(50)]
        public string NotificationMode { get; set; }

        public int TeamsUserPlanId { get; set; }

        public bool UseDefault { get; set; }

        [ForeignKey("TeamsUserPlanId")]
        [InverseProperty("TeamsEmergencyCallingPolicies")]
        public virtual TeamsUserPlansEntity TeamsUserPlan { get; set; }
    }
}
