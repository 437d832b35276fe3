/*
 * Stores an invite code issued for a user, with its creation time and an optional expiry time. The
 * row is linked to the user through UserId.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("PeerInvitations")]
    public class PeerInvitationsEntity
    {
        [Key]
        public int ID { get; set; }
        public int UserId { get; set; }
        /// <summary>
        /// Codes longer than 256 characters are rejected by the column.
        /// </summary>
        [StringLength(256)]
        public string InviteCode { get; set; }

        [Column(TypeName = "datetime")]
        public DateTime CreatedCode { get; set; }

        /// <summary>
        /// Nullable, so a code can be stored with no expiry time set.
        /// </summary>
        [Column(TypeName = "datetime")]
        public DateTime? ExpiredCode { get; set; }

        [ForeignKey("UserId")]
        [InverseProperty("PeerInvitations")]
        public virtual UsersEntity User { get; set; }
    }
}
