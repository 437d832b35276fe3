/*
 * Maps a named entry in TeamsOnlinePstnUsages that belongs to one online voice routing policy.
 * There is no unique index on the foreign key, so a policy can hold any number of these rows.
 */
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("TeamsOnlinePstnUsages")]
    public partial class TeamsOnlinePstnUsagesEntity
    {
        [Key]
        public int Id { get; set; }
        /// <summary>
        /// Capped at 128 characters.
        /// </summary>
        [StringLength(128)]
        public string Name { get; set; } = null!;
        public int OnlineVoiceRoutingPolicyId { get; set; }

        /// <summary>
        /// Pairs with TeamsOnlineVoiceRoutingPoliciesEntity.TeamsOnlinePstnUsages, the collection
        /// on the other side of the relationship.
        /// </summary>
        [ForeignKey("OnlineVoiceRoutingPolicyId")]
        [InverseProperty("TeamsOnlinePstnUsages")]
        public virtual TeamsOnlineVoiceRoutingPoliciesEntity OnlineVoiceRoutingPolicy { get; set; } = null!;
    }
}
