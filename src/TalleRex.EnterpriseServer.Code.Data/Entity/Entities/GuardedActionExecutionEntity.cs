/*
 * Maps one row of the GuardedActionExecution table for Entity Framework Core. Each row records an
 * action run against a target, with the caller's details, a status, a tier, before and result
 * data, and creation and completion times. A non-unique composite index over ItemId, Action and
 * TargetHash supports lookups that filter on those three columns together.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("GuardedActionExecution")]
    [Index(nameof(ItemId), nameof(Action), nameof(TargetHash), Name = "IX_GuardedActionExecution_Item_Action_Target")]
    public partial class GuardedActionExecutionEntity
    {
        [Key]
        public int Id { get; set; }
        public int ItemId { get; set; }
        [StringLength(128)]
        public string Action { get; set; }
        public string Target { get; set; }
        /// <summary>
        /// The composite index uses this column, capped at 64 characters, and not Target, which has
        /// no length limit.
        /// </summary>
        [StringLength(64)]
        public string TargetHash { get; set; }
        public byte Status { get; set; }
        [StringLength(32)]
        public string Channel { get; set; }
        public int CallerUserId { get; set; }
        [StringLength(256)]
        public string CallerName { get; set; }
        [StringLength(256)]
        public string CallerClientId { get; set; }
        public byte Tier { get; set; }
        public int? ApprovalId { get; set; }
        public int? CwTicketId { get; set; }
        public string BeforeState { get; set; }
        public string Result { get; set; }
        public DateTime CreatedDateUtc { get; set; }
        /// <summary>
        /// Nullable, unlike CreatedDateUtc, so a row can be stored before a completion time is set.
        /// </summary>
        public DateTime? CompletedDateUtc { get; set; }
    }
}
