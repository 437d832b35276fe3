/*
 * Maps one emergency number of an emergency call routing policy, with a dial string, a dial mask
 * and an online PSTN usage; no unique index is set on EmergencyCallRoutingPolicyId, so a policy
 * can hold many numbers.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("TeamsEmergencyNumbers")]
    public class TeamsEmergencyNumbersEntity
    {
        [Key]
        public int Id { get; set; }

        [StringLength(50)]
        public string EmergencyDialString { get; set; }

        [StringLength(50)]
        public string EmergencyDialMask { get; set; }

        [StringLength(128)]
        public string OnlinePstnUsage { get; set; }

        public int EmergencyCallRoutingPolicyId { get; set; }

        [ForeignKey("EmergencyCallRoutingPolicyId")]
        [InverseProperty("TeamsEmergencyNumbers")]
        public virtual TeamsEmergencyCallRoutingPoliciesEntity EmergencyCallRoutingPolicy { get; set; }
    }
}
