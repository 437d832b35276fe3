/*
 * Maps a dated password record with its salt for a user. No unique index is declared on UserID, so
 * a user can hold several rows, told apart by PasswordDate.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("UserPasswords")]
    public partial class UserPasswordsEntity
    {
        [Key]
        public int Id { get; set; }
        public int UserID { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime PasswordDate { get; set; }
        /// <summary>
        /// No StringLength, so the column length is not capped by this mapping.
        /// </summary>
        public string Password { get; set; } = null!;
        [StringLength(100)]
        public string Salt { get; set; } = null!;

        /// <summary>
        /// Required link through UserID, paired with UsersEntity.UserPlasswords.
        /// </summary>
        [ForeignKey("UserID")]
        [InverseProperty("UserPasswords")]
        public virtual UsersEntity User { get; set; } = null!;
    }
}
