/*
 * Maps an EmployeeLockedWeeks row, which holds a week for an account plus an optional locking user
 * and timestamp.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("EmployeeLockedWeeks")]
    public partial class EmployeeLockedWeeksEntity
    {
        [Key]
        public int Id { get; set; }
        public int AccountId { get; set; }
        /// <summary>
        /// The date column type holds no time of day, so only the calendar day survives a save.
        /// </summary>
        [Column(TypeName = "date")]
        public DateTime WeekStartDate { get; set; }
        /// <summary>
        /// This is nullable, so a row may exist without any linked user.
        /// </summary>
        public int? LockedByUserId { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? LockedDateTime { get; set; }

        [ForeignKey("AccountId")]
        [InverseProperty("EmployeeLockedWeeks")]
        public virtual ExchangeAccountsEntity Account { get; set; }
        [ForeignKey("LockedByUserId")]
        [InverseProperty("EmployeeLockedWeeks")]
        public virtual UsersEntity LockedByUser { get; set; }
    }
}
