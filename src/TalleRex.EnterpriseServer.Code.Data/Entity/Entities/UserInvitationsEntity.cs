/*
 * Maps an invite code issued for a user, with its creation time and an optional expiry time. No
 * unique index is declared, so one user can have several invitation rows.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("UserInvitations")]
    public partial class UserInvitationsEntity
    {
        [Key]
        public int ID { get; set; }
        public int UserId { get; set; }
        /// <summary>
        /// Capped at 256 characters. No unique index is declared on it.
        /// </summary>
        [StringLength(256)]
        public string InviteCode { get; set; } = null!;
        [Column(TypeName = "datetime")]
        public DateTime CreatedCode { get; set; }
        /// <summary>
        /// Nullable, so a code can be stored with no expiry time.
        /// </summary>
        [Column(TypeName = "datetime")]
        public DateTime? ExpiredCode { get; set; }

        [ForeignKey("UserId")]
        [InverseProperty("UserInvitations")]
        public virtual UsersEntity User { get; set; } = null!;
    }
}
