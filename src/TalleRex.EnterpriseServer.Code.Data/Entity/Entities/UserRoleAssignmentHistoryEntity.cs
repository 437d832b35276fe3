/*
 * Maps an audit row of role assignment actions. Each row stores ids together with text copies of
 * the account, role and actor names. No foreign keys are declared, so rows do not depend on the
 * account, role or user rows still existing. Both indexes lead with OrgItemId and sort Date
 * descending. Newest-first reads for one account in an org, or for one role in an org, can walk an
 * index in order.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Index("OrgItemId", "AccountId", "Date", Name = "IX_UserRoleAssignmentHistory_OrgItemId_AccountId_Date", IsDescending = new[] { false, false, true })]
    [Index("OrgItemId", "UserRoleId", "Date", Name = "IX_UserRoleAssignmentHistory_OrgItemId_UserRoleId_Date", IsDescending = new[] { false, false, true })]
    [Table("UserRoleAssignmentHistory")]
    public partial class UserRoleAssignmentHistoryEntity
    {
        [Key]
        public int Id { get; set; }
        public int OrgItemId { get; set; }
        public int AccountId { get; set; }
        [StringLength(256)]
        public string AccountDisplayName { get; set; } = null!;
        public int UserRoleId { get; set; }
        [StringLength(256)]
        public string UserRoleName { get; set; } = null!;
        // Capped at 16 characters, so longer action labels do not fit.
        [StringLength(16)]
        public string Action { get; set; } = null!;
        // Source is capped at 32 characters and SourceDetail at 500, the same limits used by
        // UserRoleAssignmentsEntity.
        [StringLength(32)]
        public string Source { get; set; } = null!;
        [StringLength(500)]
        public string SourceDetail { get; set; } = null!;
        // Nullable, so a history row can record an action with no user id. ByName is still
        // required text.
        public int? ByUserId { get; set; }
        [StringLength(256)]
        public string ByName { get; set; } = null!;
        // Zone-less datetime, and the last key of both descending indexes.
        [Column(TypeName = "datetime")]
        public DateTime Date { get; set; }
    }
}
