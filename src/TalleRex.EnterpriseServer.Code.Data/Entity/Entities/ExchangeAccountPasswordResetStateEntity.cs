/*
 * Maps the current password-reset state for an account. There is at most one row per account
 * because AccountID is both the key and the foreign key.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("ExchangeAccountPasswordResetState")]
    public partial class ExchangeAccountPasswordResetStateEntity
    {
        [Key]
        public int AccountID { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime NotifyAfter { get; set; }
        [StringLength(10)]
        public string RestoreType { get; set; }
        public string Address { get; set; }
        [StringLength(256)]
        public string ResetReason { get; set; }
        /// <summary>
        /// This is a plain int, so it starts at zero on new instances, while LastReminderTime stays
        /// null until it is set.
        /// </summary>
        public int NumberOfReminders { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? LastReminderTime { get; set; }

        [ForeignKey("AccountID")]
        [InverseProperty("ExchangeAccountPasswordResetState")]
        public virtual ExchangeAccountsEntity Account { get; set; }
    }
}
