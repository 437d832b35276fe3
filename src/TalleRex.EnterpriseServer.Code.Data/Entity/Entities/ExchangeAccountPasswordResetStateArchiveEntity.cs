/*
 * Maps archived password-reset records. Unlike the live state table, its long Id key and
 * non-unique AccountID index let one account hold many rows, and TimeOfPasswordReset is added to
 * the shared columns.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("ExchangeAccountPasswordResetStateArchive")]
    [Index("AccountID", Name = "IX_ExchangeAccountPasswordResetStateArchive")]
    public partial class ExchangeAccountPasswordResetStateArchiveEntity
    {
        [Key]
        public long Id { get; set; }
        /// <summary>
        /// This column is covered by the class-level index, which is not unique.
        /// </summary>
        public int AccountID { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime NotifyAfter { get; set; }
        /// <summary>
        /// RestoreType and ResetReason keep the same 10 and 256 length limits as the live state
        /// entity.
        /// </summary>
        [StringLength(10)]
        public string RestoreType { get; set; }
        public string Address { get; set; }
        [StringLength(256)]
        public string ResetReason { get; set; }
        public int NumberOfReminders { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? LastReminderTime { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? TimeOfPasswordReset { get; set; }

        [ForeignKey("AccountID")]
        [InverseProperty("ExchangeAccountPasswordResetStateArchive")]
        public virtual ExchangeAccountsEntity Account { get; set; }
    }
}
