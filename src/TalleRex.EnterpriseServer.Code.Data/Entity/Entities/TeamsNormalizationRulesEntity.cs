/*
 * Maps a row of TeamsNormalizationRules, each tied to one dial plan through DialPlanId. There is
 * no unique index on DialPlanId, so nothing here limits a dial plan to a single rule.
 */
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("TeamsNormalizationRules")]
    public partial class TeamsNormalizationRulesEntity
    {
        [Key]
        public int Id { get; set; }
        [StringLength(256)]
        public string Description { get; set; } = null!;
        [StringLength(50)]
        public string Pattern { get; set; } = null!;
        [StringLength(50)]
        public string Translation { get; set; } = null!;
        public bool IsInternalExtension { get; set; }
        public int DialPlanId { get; set; }
        /// <summary>
        /// BeginWith, Length and RemoveFromStart are nullable ints, so null stores "no value"
        /// rather than zero.
        /// </summary>
        public int? BeginWith { get; set; }
        public int? Length { get; set; }
        public bool LengthExactly { get; set; }
        public int? RemoveFromStart { get; set; }
        /// <summary>
        /// Required and capped at 50 characters, like Pattern and Translation.
        /// </summary>
        [StringLength(50)]
        public string AddToBegin { get; set; } = null!;

        /// <summary>
        /// Required link to the owning dial plan, paired with that entity's TeamsNormalizationRules
        /// navigation.
        /// </summary>
        [ForeignKey("DialPlanId")]
        [InverseProperty("TeamsNormalizationRules")]
        public virtual TeamsDialPlansEntity DialPlan { get; set; } = null!;
    }
}
