/*
 * Maps a stored refresh token record for a user. Only a hash and salt of the token are held, never
 * the token text, along with the device, IP and lifetime timestamps. A user can have many rows,
 * one per issued token. Revocation is kept both as IsRevoked and as the nullable RevokedAt.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("UserJwtRefreshTokens")]
    public partial class UserJwtRefreshTokensEntity
    {
        [Key]
        public int Id { get; set; }
        public int UserId { get; set; }
        /// <summary>
        /// Capped at 255 characters. The salt column is capped at 100.
        /// </summary>
        [StringLength(255)]
        public string TokenHash { get; set; } = null!;
        [StringLength(100)]
        public string TokenSalt { get; set; } = null!;
        [StringLength(500)]
        public string DeviceInfo { get; set; } = null!;
        [StringLength(50)]
        public string IpAddress { get; set; } = null!;
        /// <summary>
        /// CreatedAt, ExpiresAt and RevokedAt use the zone-less datetime type. Comparisons against
        /// them need the same clock convention used when writing them.
        /// </summary>
        [Column(TypeName = "datetime")]
        public DateTime CreatedAt { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime ExpiresAt { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? RevokedAt { get; set; }
        /// <summary>
        /// Stored separately from RevokedAt. Nothing in this entity keeps the two in step.
        /// </summary>
        public bool IsRevoked { get; set; }

        [ForeignKey("UserId")]
        [InverseProperty("UserJwtRefreshTokens")]
        public virtual UsersEntity User { get; set; } = null!;
    }
}
