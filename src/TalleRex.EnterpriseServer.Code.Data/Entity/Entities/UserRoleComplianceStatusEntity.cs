/*
 * Maps a per-account compliance summary. The primary key is AccountId itself, which is also the
 * foreign key, so each account has at most one status row, shared one-to-one.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("UserRoleComplianceStatus")]
    public partial class UserRoleComplianceStatusEntity
    {
        [Key]
        public int AccountId { get; set; }
        /// <summary>
        /// IssueCount and WarningCount are stored separately from the Issues and Warnings text.
        /// This entity does not keep them in agreement.
        /// </summary>
        public int IssueCount { get; set; }
        public int WarningCount { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime CheckedDate { get; set; }
        /// <summary>
        /// Nullable, with no length cap in this mapping.
        /// </summary>
        public string? Issues { get; set; }
        public string? Warnings { get; set; }

        [ForeignKey("AccountId")]
        [InverseProperty("UserRoleComplianceStatus")]
        public virtual ExchangeAccountsEntity Account { get; set; } = null!;
    }
}
