/*
 * Records one share of a password, with share and expiry times and the target e-mail address. It
 * links to the password and, when present, to a user record.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("PasswordsShareHistory")]
    public class PasswordsShareHistoryEntity
    {
        [Key]
        public int Id { get; set; }
        public int PasswordId { get; set; }
        /// <summary>
        /// Nullable, so a share row can exist without a linked user. The User navigation is then
        /// null.
        /// </summary>
        public int? UserId { get; set; }

        [Column(TypeName = "datetime")]
        public DateTime Date { get; set; }

        [Column(TypeName = "datetime")]
        public DateTime ExpirationDate { get; set; }
        /// <summary>
        /// Values longer than 255 characters are rejected by the column.
        /// </summary>
        [StringLength(255)]
        public string SentToEmail { get; set; }

        [ForeignKey("PasswordId")]
        [InverseProperty("PasswordsShareHistory")]
        public virtual PasswordsEntity Password { get; set; }
        /// <summary>
        /// Pairs with a PasswordsShareHistory collection on UsersEntity.
        /// </summary>
        [ForeignKey("UserId")]
        [InverseProperty("PasswordsShareHistory")]
        public virtual UsersEntity User { get; set; }
    }
}
