/*
 * Maps one row of the TeamsMessagingPolicies table to a Teams user plan through Entity Framework
 * Core attributes. The unique index on TeamsUserPlanId lets each plan own at most one row here.
 * That makes the link to TeamsUserPlansEntity one-to-one, reached from the plan's
 * TeamsMessagingPolicies navigation.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Index("TeamsUserPlanId", Name = "AK_TeamsMessagingPolicies", IsUnique = true)]
    [Table("TeamsMessagingPolicies")]
    public partial class TeamsMessagingPoliciesEntity
    {
        [Key]
        public int Id { get; set; }
        public bool AllowUrlPreviews { get; set; }
        public bool AllowOwnerDeleteMessage { get; set; }
        public bool AllowUserEditMessage { get; set; }
        public bool AllowUserDeleteMessage { get; set; }
        public bool AllowUserChat { get; set; }
        public bool AllowGiphy { get; set; }
        /// <summary>
        /// Capped at 50 characters, so a longer value is cut off or rejected by the database or
        /// validation. The = null! initializer only silences the nullable warning; the column is
        /// still required.
        /// </summary>
        [StringLength(50)]
        public string GiphyRatingType { get; set; } = null!;
        public bool AllowMemes { get; set; }
        public bool AllowStickers { get; set; }
        public bool AllowUserTranslation { get; set; }
        public bool AllowImmersiveReader { get; set; }
        public bool AllowRemoveUser { get; set; }
        public bool AllowPriorityMessages { get; set; }
        public bool AllowSmartReply { get; set; }
        [StringLength(50)]
        public string ReadReceiptsEnabledType { get; set; } = null!;
        /// <summary>
        /// Stored as a plain int, unlike the two string-typed setting columns. The mapping from
        /// number to setting is not defined on this entity.
        /// </summary>
        public int AudioMessageEnabledType { get; set; }
        public int ChannelsInChatListEnabledType { get; set; }
        public int TeamsUserPlanId { get; set; }
        /// <summary>
        /// A separate flag stored beside the individual settings. This entity does not tie it to
        /// any of the settings above.
        /// </summary>
        public bool UseDefault { get; set; }

        /// <summary>
        /// Required navigation keyed by TeamsUserPlanId. It pairs with
        /// TeamsUserPlansEntity.TeamsMessagingPolicies, so Entity Framework Core treats both as one
        /// relationship.
        /// </summary>
        [ForeignKey("TeamsUserPlanId")]
        [InverseProperty("TeamsMessagingPolicies")]
        public virtual TeamsUserPlansEntity TeamsUserPlan { get; set; } = null!;
    }
}
